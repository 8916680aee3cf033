/*
 * Holds the parameters of an action on a diagnosis: the diagnosis itself plus four optional values
 * (a stop alert level, a precision and two run flags), where null stays distinct from any set
 * value. Settings are created from values or JSON through the one parameterized constructor and
 * copied through Clone. Each property setter skips unchanged values before raising its change
 * notification. Only the diagnosis decides IsValid, and equality compares identity and all five
 * values.
 */
using System;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Diagnosis;
using RENDALOR.Reflection;
using Newtonsoft.Json;

namespace RENDALOR.Procedures.Actions
{
    /// <inheritdoc />
    /// <summary>
    /// The settings of a diagnosis action
    /// </summary>
    [DataContract]
    public class DiagnosisModifyingActionSettings : SettingsBase, IEquatable<DiagnosisModifyingActionSettings>
    {
        #region Fields

        private DiagnosisBase _diagnosis;
        private AlertLevel? _stopLevel;
        private DiagnosisPrecision? _precision;
        private bool? _runDuringExecution;
        private bool? _runDuringSolving;

        #endregion

        #region Constructors

        /// <summary>
        /// Newtonsoft.Json uses this constructor when reading, matching JSON properties to
        /// parameters by name; the optional parameters default to null, so a call with only a
        /// diagnosis leaves the other four unset.
        /// </summary>
        [JsonConstructor]
        public DiagnosisModifyingActionSettings(
            DiagnosisBase diagnosis,
            AlertLevel? stopLevel = null,
            DiagnosisPrecision? precision = null,
            bool? runDuringExecution = null,
            bool? runDuringSolving = null)
        {
            _diagnosis = diagnosis;
            _stopLevel = stopLevel;
            _precision = precision;
            _runDuringExecution = runDuringExecution;
            _runDuringSolving = runDuringSolving;
        }

        /// <inheritdoc />
        /// <summary>
        /// Copies the settings of another instance.
        /// </summary>
        /// <param name="clonee">The object to be cloned.</param>
        public DiagnosisModifyingActionSettings(DiagnosisModifyingActionSettings clonee) : base(clonee, false)
        {
            // The clone refers to the same Diagnosis instance, while the nullable values are
            // copied.
            _diagnosis = clonee.Diagnosis;
            _stopLevel = clonee.StopLevel;
            _precision = clonee.Precision;
            _runDuringExecution = clonee.RunDuringExecution;
            _runDuringSolving = clonee.RunDuringSolving;
        }

        #endregion

        #region Properties, Indexers

        /// <summary>
        /// Gets or sets the diagnosis.
        /// </summary>
        /// <value>
        /// The diagnosis.
        /// </value>
        [DataMember]
        public DiagnosisBase Diagnosis
        {
            get => _diagnosis;
            set
            {
                if (Equals(_diagnosis, value)) return;
                _diagnosis = value;
                // Diagnosis is the one value IsValid reads, so its change is announced first; a
                // null diagnosis makes the settings invalid.
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(Diagnosis));
            }
        }

        [DataMember]
        public AlertLevel? StopLevel
        {
            get => _stopLevel;
            set
            {
                // This is a lifted nullable comparison: null equals null, and null never equals a
                // set level, so both clearing and setting a value raise a notification.
                if (_stopLevel == value) return;
                _stopLevel = value;
                OnPropertyChanged(nameof(StopLevel));
            }
        }

        [DataMember]
        public DiagnosisPrecision? Precision
        {
            get => _precision;
            set
            {
                if (_precision == value) return;
                _precision = value;
                OnPropertyChanged(nameof(Precision));
            }
        }

        [DataMember]
        public bool? RunDuringExecution
        {
            get => _runDuringExecution;
            set
            {
                // The setter uses the same lifted comparison as the other nullable setters, so
                // moving between null, true and false each counts as a change.
                if (_runDuringExecution == value) return;
                _runDuringExecution = value;
                OnPropertyChanged(nameof(RunDuringExecution));
            }
        }

        [DataMember]
        public bool? RunDuringSolving
        {
            get => _runDuringSolving;
            set
            {
                if (_runDuringSolving == value) return;
                _runDuringSolving = value;
                OnPropertyChanged(nameof(RunDuringSolving));
            }
        }

        /// <inheritdoc />
        public override bool IsValid => Diagnosis != null;

        /// <inheritdoc />
        public override SettingsBase Clone() => new DiagnosisModifyingActionSettings(this);

        #endregion

        #region IEquatable

        /// <inheritdoc />
        public override bool Equals(object other) => Equals(other as DiagnosisModifyingActionSettings);

        /// <inheritdoc />
        public bool Equals(DiagnosisModifyingActionSettings other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Identity is compared first, then each value; the nullable values go through the
            // static Equals, where two nulls are equal and a null never equals a set value.
            return Identity.Equals(other.Identity) && Equals(RunDuringExecution, other.RunDuringExecution)
                   && Equals(Precision, other.Precision) && Equals(Diagnosis, other.Diagnosis) &&
                   Equals(StopLevel, other.StopLevel) && Equals(RunDuringSolving, other.RunDuringSolving);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked
            {
                // The hash leaves out Identity and folds the five values with the
                // multiply-by-397-then-XOR step, unchecked so overflow wraps. With every value
                // null, each step gives (0 * 397) ^ 0 = 0, so the hash is 0.
                var hashCode = Diagnosis != null ? Diagnosis.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (StopLevel != null ? StopLevel.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Precision != null ? Precision.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (RunDuringExecution != null ? RunDuringExecution.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (RunDuringSolving != null ? RunDuringSolving.GetHashCode() : 0);
                return hashCode;
            }
        }
        
        #endregion
    }
}
