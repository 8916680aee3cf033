/*
 * Property-grid editor tagged with the Version type; its constructor only loads the accompanying
 * XAML layout.
 */
using System.Windows.Controls;

using RENDALOR.Catalogs;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.WPF.Controls.PropertyGrid;

namespace RENDALOR.UI.WPF.Views.Editors.Primitives
{
    [PropertyEditor(typeof(Version))]
    public partial class V_Version : PropertyEditor
    {
        public V_Version()
        {
            InitializeComponent();
        }
    }
}
