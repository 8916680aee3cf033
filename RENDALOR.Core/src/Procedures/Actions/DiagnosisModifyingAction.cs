/*
 * Applies a change to a referenced diagnosis: when executed, it copies each optional value set in
 * its settings onto that diagnosis and leaves unset ones alone. This only happens when the
 * settings report valid, after which the action marks itself complete.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.Serialization;

using RENDALOR.Diagnosis;
using RENDALOR.Alerts;
using RENDALOR.Procedures.Executors;
using RENDALOR.Procedures.Solvers;
using RENDALOR.Helpers;


namespace RENDALOR.Procedures.Actions {
    [DataContract]
    public class DiagnosisModifyingAction : Action<DiagnosisModifyingActionSettings> {
        public override string TypeAlias { get; } = "Change Diagnosis";

        [JsonConstructor]
        public DiagnosisModifyingAction(DiagnosisModifyingActionSettings settings)
            : base(settings, null) { }

        /// <summary>
        /// Used by Clone, which leaves keepIdentity false.
        /// </summary>
        protected DiagnosisModifyingAction(DiagnosisModifyingAction clonee, bool keepIdentity = false) 
            : base(clonee, keepIdentity) { }

        public override string GetDescription() {
            return "Change " + Settings.Diagnosis.ToStringFromAlias(null, true) + " settings";
        }

        public override Action Clone() {
            return new DiagnosisModifyingAction(this);
        }

        public override bool Execute(ProcedureExecutorBase executor) {
            // Invalid settings return false without touching the diagnosis or the completion flag.
            if (Settings.IsValid) {
                // A null setting keeps the existing value, so settings with only Precision set
                // change just Precision.
                if (Settings.StopLevel != null) Settings.Diagnosis.StopLevel = (AlertLevel)Settings.StopLevel;
                if (Settings.Precision != null) Settings.Diagnosis.Precision = (DiagnosisPrecision)Settings.Precision;

                if (Settings.RunDuringExecution != null) Settings.Diagnosis.RunDuringExecution = (bool)Settings.RunDuringExecution;
                if (Settings.RunDuringSolving != null) Settings.Diagnosis.RunDuringSolving = (bool)Settings.RunDuringSolving;

                IsExecutionComplete = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Planning does nothing, so the diagnosis changes only when Execute runs.
        /// </summary>
        public override void InitializePlanning(ProcedureSolverBase solver) { }
    }
}
