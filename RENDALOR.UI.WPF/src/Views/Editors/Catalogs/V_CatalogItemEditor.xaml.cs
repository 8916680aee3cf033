/*
 * User control tagged with CatalogItem and the CatalogItemEditor navigation key; its code-behind
 * only loads the XAML layout.
 */
using System.Windows.Controls;
using RENDALOR.Catalogs.Items;
using RENDALOR.UI.Attributes;

namespace RENDALOR.UI.WPF.Views.Editors.Catalogs
{
    [Editor(typeof(CatalogItem))]
    [Navigation("CatalogItemEditor")]
    public partial class V_CatalogItemEditor : UserControl
    {
        public V_CatalogItemEditor()
        {
            InitializeComponent();
        }
    }
}
