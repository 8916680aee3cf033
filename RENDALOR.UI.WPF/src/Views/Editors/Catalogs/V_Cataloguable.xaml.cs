/*
 * Property-grid editor tagged with the ICataloguable interface; its code-behind adds nothing
 * beyond loading the XAML layout.
 */
using RENDALOR.UI.Attributes;
using System.Windows.Controls;
using RENDALOR.UI.WPF.Controls.PropertyGrid;

namespace RENDALOR.UI.WPF.Views.Editors.Catalogs
{
    [PropertyEditor(typeof(RENDALOR.Catalogs.ICataloguable))]
    public partial class V_Cataloguable: PropertyEditor
    {
        public V_Cataloguable()
        {
            InitializeComponent();
        }
    }
}
