/*
 * Code-behind for the WPF view navigated to as ConfigurableMechanism; its constructor just loads
 * the markup.
 */
using RENDALOR.UI.Attributes;
using static RENDALOR.UI.Composition.View;

namespace RENDALOR.UI.WPF.Views.Catalogs.Mechanisms
{
    /// <summary>
    /// Interaction logic for V_ConfigurableMechanism.xaml
    /// </summary>
    [Navigation(nameof(ConfigurableMechanism))]
    public partial class V_ConfigurableMechanism
    {
        public V_ConfigurableMechanism()
        {
            // Must run before any element named in the markup is touched.
            this.InitializeComponent();
        }
    }
}
