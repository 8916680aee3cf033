/*
 * A procedure export view model that adds a robot index to the base settings. The index comes from
 * existing ProcedureExportSettings when present, and it raises a change notification on edits.
 */
using System.Runtime.Serialization;
using RENDALOR.Control.Subsystems.Procedures;
using RENDALOR.LANDALIA.Control.Subsystems.Procedures;
using RENDALOR.Procedures;
using RENDALOR.UI.WPF.ViewModels.Catalogs.Controllers;

namespace RENDALOR.LANDALIA.WPF.ViewModels.Subsystems
{
    [DataContract]
    public class VM_KRLProcedureExportSettings : VM_ProcedureExportSettings
    {
        /// <summary>
        /// No settings are read here, so RobotIndex stays 0.
        /// </summary>
        protected VM_KRLProcedureExportSettings() : base()
        { }

        public VM_KRLProcedureExportSettings(Procedure procedure, int procedureIndex,
            ProcedureExportSettingsBase settings) : base(procedure, procedureIndex, settings)
        {
            // Saved settings keep their robot index, while other or null settings default to
            // position plus one, so procedure index 0 gives robot 1.
            _robotIndex = settings is ProcedureExportSettings st ? st.RobotIndex : procedureIndex + 1;
        }

        [DataMember]
        public int RobotIndex
        {
            get => _robotIndex;
            set
            {
                // Unchanged values return early, so no notification fires.
                if (_robotIndex == value) return;
                _robotIndex = value;
                OnPropertyChanged(nameof(RobotIndex));
            }
        }
        private int _robotIndex;
    }
}
