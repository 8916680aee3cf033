/*
 * Code-behind for a WPF view tagged for navigation as ConfigurableController; it only loads its
 * markup.
 */
using RENDALOR.UI.Attributes;
using static RENDALOR.UI.Composition.View;

namespace RENDALOR.UI.WPF.Views.Catalogs.Controllers
{
    /// <summary>
    /// Interaction logic for V_ConfigurableController.xaml
    /// </summary>
    [Navigation(nameof(ConfigurableController))]
    public partial class V_ConfigurableController
    {
        public V_ConfigurableController()
        {
            // Builds the XAML content; named elements exist only after this call.
            this.InitializeComponent();
        }
    }
}
