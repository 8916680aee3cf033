/*
 * Holds one calibration record as a serializable, extensible object: when it was taken, a method
 * value, a map from string keys to deviation values, and a state. Each property setter stores the
 * value and raises a property-changed notification only when the new value differs from the old
 * one. Cloning makes a copy whose method is cloned and whose deviation map is a new dictionary
 * holding the same entries.
 */
using RENDALOR.Extensibility;
using RENDALOR.Units;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RENDALOR.Kinematics {
    [DataContract]
    public class Calibration : Extensible, ICloneable<Calibration> {
        private DateTime date;
        private IUnitizedValue method;
        private Dictionary<string, IUnitizedValue> deviationMap;
        private CalibrationState mechanismState;

        [JsonConstructor]
        protected Calibration() { }
        /// <summary>
        /// A missing date falls back to the current UTC time and a null map to an empty dictionary,
        /// so DeviationMap is non-null after this constructor.
        /// </summary>
        public Calibration(string alias, IUnitizedValue method, Dictionary<string, IUnitizedValue> deviationMap, CalibrationState state = CalibrationState.Unset, DateTime? date = null) : base(alias) {
            this.date = date ?? DateTime.UtcNow;
            this.method = method;
            this.deviationMap = deviationMap ?? new Dictionary<string, IUnitizedValue>();
            this.mechanismState = state;
        }
        protected Calibration(Calibration clonee, bool keepIdentity = false) : base(clonee, keepIdentity) {
            date = clonee.Date;
            method = clonee.Method.Clone();
            // The dictionary is new, but its IUnitizedValue entries are the same references as in
            // the source, so changing an entry object affects both calibrations.
            deviationMap = new Dictionary<string, IUnitizedValue>(clonee.DeviationMap);
            mechanismState = clonee.State;
        }

        [DataMember]
        public DateTime Date { get => date;
            set {
                if(DateTime.Equals(date, value))
                    return;

                date = value;
                OnPropertyChanged();
            }
        }

        [DataMember]
        public IUnitizedValue Method { get => method;
            set {
                if(!object.Equals(method, value)) {
                    method = value;
                    OnPropertyChanged();
                }
            }
        }

        [DataMember]
        public Dictionary<string, IUnitizedValue> DeviationMap { get => deviationMap;
            set {
                // Dictionary does not override Equals, so this is a reference check: editing the
                // current map in place raises no notification, and only assigning a different
                // dictionary does.
                if(!object.Equals(deviationMap, value)) {
                    deviationMap = value;
                    OnPropertyChanged();
                }
            }
        }

        [DataMember]
        public CalibrationState State { get => mechanismState;
            set {
                if(mechanismState != value) {
                    mechanismState = value;
                    OnPropertyChanged();
                }
            }
        }

        public Calibration Clone() => new Calibration(this);
    }
}
