/*
 * WPF view tagged for navigation as ConfigurableCatalogItem; it only loads its XAML.
 */
using RENDALOR.UI.Attributes;
using static RENDALOR.UI.Composition.View;

namespace RENDALOR.UI.WPF.Views.Catalogs
{
    /// <summary>
    /// Interaction logic for V_ConfigurableCatalogItem.xaml
    /// </summary>
    [Navigation(nameof(ConfigurableCatalogItem))]
    public partial class V_ConfigurableCatalogItem
    {
        public V_ConfigurableCatalogItem()
        {
            // Must come before any use of elements named in the markup.
            this.InitializeComponent();
        }
    }
}
