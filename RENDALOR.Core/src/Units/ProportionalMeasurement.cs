/*
 * Describes a value relative to another measurement through a multiplying Factor, a fixed
 * Measurement of type T, or both, serializable through DataContract and Json.NET. ApplyTo takes a
 * target measurement, optionally clones it, and sets its Value by scaling with Factor when
 * present, otherwise by copying Measurement's Value. Equality compares Factor and the
 * measurements' double values, not references.
 */
#pragma warning disable


namespace RENDALOR.Units
{
    using Alerts;
    using Newtonsoft.Json;
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class ProportionalMeasurement<T> : IEquatable<IProportionalMeasurement>
        , ICloneable<IProportionalMeasurement>
        , IProportionalMeasurement
        where T : class, IMeasurement
    {
        #region constructors
        /// <summary>
        /// Used by Json.NET during deserialization; both properties stay null until the serializer
        /// sets them.
        /// </summary>
        [JsonConstructor]
        private ProportionalMeasurement()
        { }

        public ProportionalMeasurement(double? factor = null)
        {
            Factor = factor;
        }

        public ProportionalMeasurement(T measurement)
        {
            Measurement = measurement;
        }

        #endregion

        #region publics

        /// <inheritdoc/>
        [DataMember]
        public double? Factor { get; set; }

        /// <inheritdoc/>
        IMeasurement IProportionalMeasurement.Measurement => Measurement;

        /// <inheritdoc/>
        [DataMember]
        public T Measurement { get; set; }

        /// <inheritdoc/>
        public bool Equals(IProportionalMeasurement other)
        {
            if (other == null)
                return false;

            var valueMatch = object.Equals(Factor, other.Factor);

            var measureMatch = Measurement == null ? other.Measurement == null : Measurement.ToDouble().Equals(other.Measurement?.ToDouble());

            return valueMatch & measureMatch;
        }

        /// <inheritdoc/>
        public TMeasurement ApplyTo<TMeasurement>(TMeasurement measurement, bool clone = true) where TMeasurement : class, IMeasurement
        {
            TMeasurement tMeasurement = null;

            // With no target, the own Measurement is returned cast to TMeasurement, which yields
            // null when its type does not match.
            if (measurement == null)
            {
                if (Measurement == null)
                    return tMeasurement;

                return Measurement as TMeasurement;
            }

            // With clone false the caller's object itself is changed and returned.
            if (clone)
                tMeasurement = (TMeasurement)measurement.Clone();
            else
                tMeasurement = measurement;

            // Factor takes precedence; without it Measurement's Value is copied, and having
            // neither throws.
            if (Factor == null)
            {
                if (Measurement == null)
                    throw new ArgumentInvalidAlert($"Proportional measurement application failed.", nameof(measurement));

                tMeasurement.Value = Measurement.Value;
                return tMeasurement;
            }

            tMeasurement.Value = ((TMeasurement)tMeasurement.ReassignClone(measurement.ToDouble() * Factor.Value)).Value;

            return tMeasurement;
        }

        /// <inheritdoc/>
        public IProportionalMeasurement Clone()
        {
            double? factor = null;
            if (Factor != null)
                factor = Factor.Value;

            // Measurement is copied through its own Clone rather than passed on as the same
            // instance.
            return new ProportionalMeasurement<T>((T)Measurement?.Clone())
            {
                Factor = factor
            };
        }
        #endregion
    }
}
