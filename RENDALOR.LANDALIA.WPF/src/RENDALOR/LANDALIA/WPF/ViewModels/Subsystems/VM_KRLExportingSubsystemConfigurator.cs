/*
 * Adds KRL settings to the procedure exporting configurator. Wrap turns each procedure, its index
 * and its stored settings into a VM_KRLProcedureExportSettings, and Unwrap turns such a view model
 * back into a ProcedureExportSettings carrying the enabled, library and robot index choices.
 */
using System.Runtime.Serialization;
using RENDALOR.Control.Subsystems.Procedures;
using RENDALOR.LANDALIA.Control.Subsystems.Procedures;
using RENDALOR.Procedures;
using RENDALOR.UI.WPF.ViewModels.Catalogs.Controllers;

namespace RENDALOR.LANDALIA.WPF.ViewModels.Subsystems
{
    [DataContract]
    public class VM_KRLExportingSubsystemConfigurator : VM_ProcedureExportingSubsystemConfigurator
    {
        public VM_KRLExportingSubsystemConfigurator()
        { }


        protected override VM_ProcedureExportSettings Wrap(Procedure procedure, int index,
            ProcedureExportSettingsBase settings)
        {
            return new VM_KRLProcedureExportSettings(procedure, index, settings);
        }

        protected override ProcedureExportSettingsBase Unwrap(VM_ProcedureExportSettings viewModel)
        {
            // Any other view model type yields null rather than throwing.
            if (viewModel is VM_KRLProcedureExportSettings vm)
            {
                // A missing Parent passes a null procedure through instead of failing.
                return new ProcedureExportSettings(vm.Parent?.Procedure, vm.IsEnabled, vm.AsLibrary, vm.RobotIndex);
            }

            return null;
        }
    }
}
