using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Motion.Validation;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Runtime;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using Newtonsoft.Json;

namespace RENDALOR.Motion.Settings
{
    /// <summary>
    /// Defines a set of approximation (blend) tolerances such that a pose is considered achieved even if it doesn't meet the strict precision goal.
    /// 
    /// Must be used with a <see cref="MotionSettings"/> that has <see cref="MotionPrecisionTypes.Approximate"/> defined.
    /// </summary>
    [DataContract]
    public class BlendSettings : SettingsBase, IEquatable<BlendSettings>
    {
        private Length _positionBlend;
        private Angle _orientationBlend;
        private Length _orientationRadiusBlend;

        [Function("{9937A479-12F2-4DF4-9612-9562346FC9A7}", "Blend Settings", "Blend", "", 0, "", false, null)]
        [FunctionSuite("{34C7094E-3F75-430A-BDF4-E886C15B1022}", "Blend Settings", "Blend", "Creates a set of blend (approximation) settings.", -1, "Blend")]
        [FunctionCategory("2c1ace9f-a7b3-4e68-8345-72af3bb9df29")]
        [FunctionSubcategory("831ee9ca-1ede-430d-8c68-02eba8338fa6")]
        public static void Create(
            [Default(null)] string alias,
            [Default(null)] Length position,
            [Default(null)] Angle orientation,
            out BlendSettings settings)
        {
            // The position value is also passed as the orientation radius, so here the radius
            // blend always follows position. The alias is applied through Identity after
            // construction, replacing the null alias the constructor receives.
            settings = new BlendSettings(position, orientation, position) { Identity = new Identifier(alias) };
        }

        /// <summary>
        /// Only position and orientation are returned; the orientation radius is not exposed here.
        /// </summary>
        public static void GetProperties(BlendSettings blend, out Length position, out Angle orientation)
        {
            position = blend.PositionBlend;
            orientation = blend.OrientationBlend;
        }

        /// <remarks>
        /// Values in parameters have a fallback to <see cref="RENDALOR.Runtime.DefaultSettings"/>.
        /// </remarks>
        /// <param name="positionBlend">The distance to the target origin when the pose is achieved. The world unit of position.</param>
        /// <param name="orientationBlend">The deviation from the target axes when the pose is achieved. The world unit of orientation.</param>
        /// <param name="orientationRadiusBlend">The distance to the target origin when the orientation component of the pose is achieved. The world unit of position.</param>
        /// <param name="alias">The alias that the settings will be known by within RENDALOR.</param>
        [JsonConstructor]
        public BlendSettings(Length positionBlend, Angle orientationBlend, Length orientationRadiusBlend = null, string alias = null)
            : base(alias)
        {
            // Passed values are kept as given; only values taken from the defaults are cloned.
            // With no defaults registered, a null argument leaves its field null.
            var defaults = DefaultSettings.Get<BlendSettings>();

            _positionBlend = positionBlend ?? defaults?.PositionBlend?.Clone();
            _orientationBlend = orientationBlend ?? defaults?.OrientationBlend?.Clone();
            // The radius falls back to positionBlend before the defaults and shares that object
            // rather than copying it. For example, a positionBlend of 5 mm with no radius gives a
            // radius of 5 mm, the same instance.
            _orientationRadiusBlend = orientationRadiusBlend ?? positionBlend ?? defaults?.OrientationRadiusBlend?.Clone();
        }

        /// <summary>
        /// Clone constructor.
        /// </summary>
        protected BlendSettings(BlendSettings clonee)
            : base(clonee)
        {
            // Every blend must be non-null to clone, and any null field throws, although the
            // public constructor can produce one when no defaults exist.
            if (clonee.PositionBlend != null)
            {
                _positionBlend = clonee.PositionBlend.Clone();
            }
            else
            {
                throw new ArgumentInvalidAlert("Blend settings construction failed.", "position");
            }

            if (clonee.OrientationBlend != null)
            {
                _orientationBlend = clonee.OrientationBlend.Clone();
            }
            else
            {
                throw new ArgumentInvalidAlert("Blend settings construction failed.", "orientation");
            }

            if (clonee.OrientationRadiusBlend != null)
            {
                _orientationRadiusBlend = clonee.OrientationRadiusBlend.Clone();
            }
            else
            {
                throw new ArgumentInvalidAlert("Blend settings construction failed.", "orientation radius");
            }
        }

        /// <remarks>
        /// Values in parameters have a fallback to <see cref="RENDALOR.Runtime.DefaultSettings"/>.
        /// </remarks>
        [DataMember]
        public Length PositionBlend
        {
            get => _positionBlend;
            set
            {
                if (_positionBlend == value)
                {
                    return;
                }
                // IsZeroed is raised too, because all three blends feed it.
                _positionBlend = value; OnPropertyChanged(nameof(IsZeroed)); OnPropertyChanged(nameof(PositionBlend));
            }
        }

        /// <remarks>
        /// Values in parameters have a fallback to <see cref="RENDALOR.Runtime.DefaultSettings"/>.
        /// </remarks>
        [DataMember]
        public Angle OrientationBlend
        {
            get => _orientationBlend;
            set
            {
                if (_orientationBlend == value)
                {
                    return;
                }
                _orientationBlend = value; OnPropertyChanged(nameof(IsZeroed)); OnPropertyChanged(nameof(OrientationBlend));
            }
        }

        /// <remarks>
        /// Values in parameters have a fallback to <see cref="RENDALOR.Runtime.DefaultSettings"/>.
        /// </remarks>
        [DataMember]
        public Length OrientationRadiusBlend
        {
            get => _orientationRadiusBlend;
            set
            {
                if (_orientationRadiusBlend == value)
                {
                    return;
                }
                _orientationRadiusBlend = value; OnPropertyChanged(nameof(IsZeroed)); OnPropertyChanged(nameof(OrientationRadiusBlend));
            }
        }

        /// <summary>
        /// Returns true if the blend settings is effectively 0.
        /// <see cref="MotionPrecisionTypes.Precise"/> movements should be used in this scenario.
        /// </summary>
        public bool IsZeroed => !((PositionBlend?.Value > (Metre)0d)
                                || (OrientationRadiusBlend?.Value > (Metre)0d)
                                || (OrientationBlend?.Value > (rad)0d));

        /// <inheritdoc/>
        public override bool IsValid { get; } = true;

        /// <inheritdoc/>
        public override SettingsBase Clone()
        {
            return new BlendSettings(this);
        }

        public bool Validate(string parentIdentifier, BlendSettings other, TestTolerances testTolerances, out List<Exception> exceptions)
        {
            // All three comparisons run and their failures are gathered, so one mismatch does not
            // hide the others. other, testTolerances and every blend must be non-null, because
            // each is dereferenced.
            exceptions = new List<Exception>();

            // The reported name is prefixed with parentIdentifier, so "Move" gives
            // "Move.PositionBlend".
            if (!Validation.Helpers.ValidateValue(parentIdentifier + ".PositionBlend", PositionBlend.Value.Value, other.PositionBlend.Value.Value, testTolerances.LengthTolerance.Value, out var tempExceptions))
            {
                exceptions.AddRange(tempExceptions);
            }

            if (!Validation.Helpers.ValidateValue(parentIdentifier + ".OrientationBlend", OrientationBlend.Value.Value, other.OrientationBlend.Value.Value, testTolerances.AngleTolerance.Value, out tempExceptions))
            {
                exceptions.AddRange(tempExceptions);
            }

            // The orientation radius is a length, so it is checked against LengthTolerance, not
            // AngleTolerance.
            if (!Validation.Helpers.ValidateValue(parentIdentifier + ".OrientationRadiusBlend", OrientationRadiusBlend.Value.Value, other.OrientationRadiusBlend.Value.Value, testTolerances.LengthTolerance.Value, out tempExceptions))
            {
                exceptions.AddRange(tempExceptions);
            }

            // True only when no field was outside its tolerance.
            return exceptions.Count == 0;
        }

        #region IEquatable

        public bool Equals(BlendSettings other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Identity takes part in equality, and every blend is dereferenced, so null blends are
            // not supported here.
            return Identity.Equals(other.Identity) &&
                   PositionBlend.Value.Equals(other.PositionBlend.Value) &&
                   OrientationRadiusBlend.Value.Equals(other.OrientationRadiusBlend.Value) &&
                   OrientationBlend.Value.Equals(other.OrientationBlend.Value);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as BlendSettings);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Identity is not hashed, so objects that are equal by Equals still share a hash.
                var hashCode = PositionBlend != null ? PositionBlend.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (OrientationRadiusBlend != null ? OrientationRadiusBlend.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (OrientationBlend != null ? OrientationBlend.GetHashCode() : 0);

                return hashCode;
            }
        }

        /// <summary>
        /// object.Equals handles the null and same-reference cases first, which keeps the null
        /// check in Equals from recursing.
        /// </summary>
        public static bool operator ==(BlendSettings left, BlendSettings right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(BlendSettings left, BlendSettings right)
        {
            return !Equals(left, right);
        }

        #endregion
    }

}
