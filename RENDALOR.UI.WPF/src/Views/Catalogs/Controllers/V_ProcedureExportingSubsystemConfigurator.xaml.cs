/*
 * Code-behind for a configurator user control marked for the concrete ProcedureExportingSubsystem
 * type; its constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Views.Catalogs.Controllers
{
    /// <summary>
    /// Logique d'interaction pour V_ProcedureExportingSubsystemConfigurator.xaml
    /// </summary>
    [RENDALOR.UI.Attributes.ConfiguratorAttribute(typeof(RENDALOR.Control.Subsystems.Procedures.ProcedureExportingSubsystem))]
    public partial class V_ProcedureExportingSubsystemConfigurator : UserControl
    {
        public V_ProcedureExportingSubsystemConfigurator()
        {
            // Creates the elements declared in the XAML before the control is shown.
            InitializeComponent();
        }
    }
}
