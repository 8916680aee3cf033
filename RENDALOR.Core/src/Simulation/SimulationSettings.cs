/*
 * Holds a simulation time step that can be serialized through both DataContract and JSON, and can
 * also be validated, cloned and compared. When no step is given, the JSON constructor takes the
 * step from the runtime's default SimulationSettings. Setting the step raises change notifications
 * for both TimeStep and IsValid, because validity is computed from the step. Equality and hashing
 * combine the base class's Identity with TimeStep.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Simulation
{
    [DataContract]
    public class SimulationSettings : SettingsBase, IEquatable<SimulationSettings>
    {
        #region fields

        private Units.Time.s _timeStep; //<-Time step. MUST BE greater than 0

        #endregion fields

        #region constructors

        [JsonConstructor]
        public SimulationSettings(Units.Time.s? timeStep)
        {
            // A null argument falls back to the TimeStep of the default SimulationSettings held by
            // Runtime.DefaultSettings.
            this._timeStep = timeStep ?? Runtime.DefaultSettings.Get<SimulationSettings>(false).TimeStep;
        }

        /// <summary>
        /// The copy constructor behind Clone; the base part of the copy is built by the base copy
        /// constructor.
        /// </summary>
        protected SimulationSettings(SimulationSettings clonee) : base(clonee, false)
        {
            this._timeStep = clonee.TimeStep;
        }

        #endregion constructors

        #region properties

        [DataMember]
        public Units.Time.s TimeStep
        {
            get { return _timeStep; }
            set
            {
                // Assigning the current value returns early, so no change notifications fire.
                if (_timeStep == value)
                    return;

                _timeStep = value;

                OnPropertyChanged("TimeStep");
                // IsValid is derived from TimeStep, so listeners must re-read it whenever the step
                // changes.
                OnPropertyChanged("IsValid");
            }
        }

        /// <summary>
        /// A step of 0 or any negative value is invalid; 0.001 s is valid.
        /// </summary>
        public override bool IsValid { get { return TimeStep > (Units.Time.s)0d; } }

        #endregion properties

        #region methods

        public override SettingsBase Clone()
        {
            return new SimulationSettings(this);
        }

        public override bool Equals(object other)
        {
            return Equals(other as SimulationSettings);
        }

        public bool Equals(SimulationSettings other)
        {
            // Null is never equal; otherwise a match on the same instance, or on both Identity
            // and TimeStep, makes two settings equal.
            return ReferenceEquals(other, null)
                ? false
                : ReferenceEquals(this, other)
                  || (Identity.Equals(other.Identity)
                  && Object.Equals(TimeStep, other.TimeStep));
        }

        public override int GetHashCode()
        {
            // Multiplication binds first, so this is (identity hash * 397) XOR the time step hash.
            return Identity.GetHashCode() * 397 ^ TimeStep.GetHashCode();
        }

        #endregion methods
    }
}
