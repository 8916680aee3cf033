/*
 * Code-behind for a configurator user control marked for the IControllerSubsystem interface type;
 * its constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Views.Catalogs.Controllers
{
    /// <summary>
    /// Logique d'interaction pour V_ControllerSubsystemConfigurator.xaml
    /// </summary>
    [RENDALOR.UI.Attributes.ConfiguratorAttribute(typeof(RENDALOR.Control.Subsystems.IControllerSubsystem))]
    public partial class V_ControllerSubsystemConfigurator : UserControl
    {
        public V_ControllerSubsystemConfigurator()
        {
            // Without this call the control shows none of its XAML-declared content.
            InitializeComponent();
        }
    }
}
