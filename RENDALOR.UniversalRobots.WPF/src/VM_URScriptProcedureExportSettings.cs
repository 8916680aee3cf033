/*
 * View model for one procedure's URScript export options, adding a process-move flag to the base
 * export settings and copying it from stored settings when they are of the URScript kind.
 */
using RENDALOR.Procedures;
using System.Runtime.Serialization;
using RENDALOR.Control.Subsystems.Procedures;
using RENDALOR.Helpers;

using RENDALOR.UI.WPF.ViewModels.Catalogs.Controllers;
using RENDALOR.UniversalRobots.Control.Subsystems.Procedures;

namespace RENDALOR.UniversalRobots.WPF.ViewModels.Subsystems
{
    [DataContract]
    public class VM_URScriptProcedureExportSettings : VM_ProcedureExportSettings
    {
        protected VM_URScriptProcedureExportSettings() { }

        public VM_URScriptProcedureExportSettings(Procedure procedure, int procedureIndex, ProcedureExportSettingsBase settings) : base(procedure, procedureIndex, settings)
        {
            // Only URScript ProcedureExportSettings carry this flag; null or other settings types
            // leave the default of true.
            if (settings is ProcedureExportSettings s)
            {
                this.useProcessMove = s.UseProcessMove;
            }
        }

        /// <summary>
        /// Starts as true; the constructor overwrites it when stored settings supply a value.
        /// </summary>
        bool useProcessMove = true;
        /// <summary>
        /// Serialized with the view model; the setter notifies only on an actual change.
        /// </summary>
        [DataMember]
        public bool UseProcessMove
        {
            get => useProcessMove;
            set
            {
                if (useProcessMove != value)
                {
                    useProcessMove = value;
                    OnPropertyChanged(nameof(UseProcessMove));
                }
            }
        }

    }
}
