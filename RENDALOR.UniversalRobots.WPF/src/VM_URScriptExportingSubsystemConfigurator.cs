/*
 * Converts between URScript procedure export settings and their view models for the generic
 * procedure-exporting configurator. Wrap builds a URScript view model from a procedure, its index
 * and its stored settings, and Unwrap turns such a view model back into ProcedureExportSettings.
 */
using RENDALOR.Procedures;
using RENDALOR.Control.Subsystems.Procedures;
using RENDALOR.UI.WPF.ViewModels.Catalogs.Controllers;
using System.Runtime.Serialization;
using RENDALOR.UniversalRobots.Control.Subsystems.Procedures;

namespace RENDALOR.UniversalRobots.WPF.ViewModels.Subsystems
{
    [DataContract]
    public class VM_URScriptExportingSubsystemConfigurator : VM_ProcedureExportingSubsystemConfigurator
    {
        protected override VM_ProcedureExportSettings Wrap(Procedure procedure, int index, ProcedureExportSettingsBase settings) =>
            new VM_URScriptProcedureExportSettings(procedure, index, settings);

        protected override ProcedureExportSettingsBase Unwrap(VM_ProcedureExportSettings viewModel)
        {
            var vmUR = viewModel as VM_URScriptProcedureExportSettings;
            // Any other view model type yields null instead of throwing.
            if (vmUR is null)
                return null;
            // A view model without a Parent produces settings with a null procedure.
            return new ProcedureExportSettings(vmUR.Parent?.Procedure, vmUR.IsEnabled, vmUR.AsLibrary, vmUR.UseProcessMove);
        }
    }
}
