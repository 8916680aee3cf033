/*
 * Base for named diagnoses that examine a planned sequence or a controller state and return a
 * Diagnostic. It holds the stop level, the precision and two flags for running during solving and
 * during execution, all serialized as data members. Each setter raises a change notification only
 * when the value really changes. Subclasses override either diagnose method.
 */
using RENDALOR.Alerts;
using RENDALOR.Control;
using RENDALOR.Motion.Planning;
using System.Runtime.Serialization;
using System.Threading;

namespace RENDALOR.Diagnosis
{
    [DataContract]
    public abstract class DiagnosisBase : Identified, IDiagnosis
    {
        /// <summary>
        /// StopLevel and Precision go through their setters, so a value other than the field
        /// default raises a notification during construction; the two run flags are written
        /// straight to their fields and raise none.
        /// </summary>
        protected DiagnosisBase(string alias, DiagnosisPrecision precision = DiagnosisPrecision.Representative, AlertLevel criticality = AlertLevel.None, bool runDuringSolving = true, bool runDuringExecution = true) : base(alias)
        {
            StopLevel = criticality;
            Precision = precision;

            this.runDuringSolving = runDuringSolving;
            this.runDuringExecution = runDuringExecution;
        }
        [DataMember]
        public virtual AlertLevel StopLevel
        {
            get => level;
            protected internal set
            {
                // The equality check keeps repeated assignment of the same level from firing
                // OnPropertyChanged; the other three setters follow the same pattern.
                if (level == value) return;
                this.level = value;
                this.OnPropertyChanged();
            }
        }
        [DataMember]
        public virtual DiagnosisPrecision Precision
        {
            get => precision;
            protected internal set
            {
                if (precision == value) return;
                precision = value;
                this.OnPropertyChanged();
            }
        }
        [DataMember]
        public bool RunDuringExecution
        {
            get => runDuringExecution;
            protected internal set
            {
                if (runDuringExecution == value) return;
                runDuringExecution = value;
                this.OnPropertyChanged();
            }
        }
        [DataMember]
        public bool RunDuringSolving
        {
            get => runDuringSolving;
            protected internal set
            {
                if (runDuringSolving == value) return;
                runDuringSolving = value;
                this.OnPropertyChanged();
            }
        }

        private AlertLevel level;
        private DiagnosisPrecision precision;
        private bool runDuringExecution;
        private bool runDuringSolving;

        public virtual Diagnostic DiagnoseSequence(Sequence sequence, CancellationToken? cancel)
        {
            // Returns null unless overridden, so a subclass that checks only states gives no
            // diagnostic for sequences.
            return null;
        }

        public virtual Diagnostic DiagnoseState(IControllerState state, CancellationToken? cancel)
        {
            return null;
        }
    }
}
