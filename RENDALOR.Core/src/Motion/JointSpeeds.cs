/*
 * Holds an ordered set of per-joint speeds, angular for revolute joints and linear for prismatic
 * ones, while storage, clamping and comparison come from the JointMeasurements base. Every
 * constructor forwards straight to the base, whether it starts from joints, raw values with
 * bounds, one speed per joint type, a mechanism, or another instance. Equality tolerances are
 * fixed at one hundred times each speed unit's epsilon, and default speeds are read from the
 * registered JointSettings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Runtime;
using RENDALOR.Motion.Settings;
using RENDALOR.Units;
using RENDALOR.Units.Speed;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace RENDALOR.Motion
{
    /// <summary>
    /// Class representing a ordered set of joint speeds of a manipulator.
    /// </summary>
    [DataContract]
    public class JointSpeeds : JointMeasurements<IJointSpeed, AngularSpeed, LinearSpeed>, ICloneable<JointSpeeds>
    {
        /// <summary>
        /// Determines the total linear tolerance between two <see cref="JointSpeeds"/>, before they are no longer 
        /// considered equal.
        /// </summary>
        internal override double LinearTolerance { get; } = _linearTolerance;

        /// <summary>
        /// Determines the total angular tolerance between two <see cref="JointSpeeds"/>, before they are no longer 
        /// considered equal.
        /// </summary>
        internal override double AngularTolerance { get; } = _angularTolerance;
        #region Construction

        public JointSpeeds(IReadOnlyList<Joint> joints, double[] values = null, bool clamp = true) : base(joints,
            values, clamp)
        {
        }

        /// <summary>
        /// Newtonsoft.Json uses this constructor when deserializing, rebuilding the set from its
        /// stored measurements.
        /// </summary>
        [JsonConstructor]
        public JointSpeeds(IList<IJointSpeed> measurements): base(measurements)
        {
            
        }

        public JointSpeeds(JointType[] jointTypes, IEnumerable<double> values, IEnumerable<double> min,
            IEnumerable<double> max) : base(jointTypes, values, min, max)
        {
        }

        public JointSpeeds(JointType[] jointTypes, AngularSpeed revolute, LinearSpeed prismatic) : base(
            jointTypes, revolute,
            prismatic)
        {
        }

        public JointSpeeds(Mechanism mechanism, AngularSpeed revolute, LinearSpeed prismatic) : base(mechanism,
            revolute,
            prismatic)
        {
        }

        public JointSpeeds(Mechanism mechanism, IEnumerable<IMeasurement> values) : base(mechanism, values)
        {
        }

        public JointSpeeds(Mechanism mechanism, IEnumerable<IUnitizedValue> values) : base(mechanism, values)
        {
        }



        /// <summary>
        /// Clone relies on this copy constructor.
        /// </summary>
        public JointSpeeds(JointSpeeds clonee) : base(clonee)
        {
        }

        #endregion

        /// <summary>
        /// Static, so it is set once before any instance reads it through the LinearTolerance
        /// initializer.
        /// </summary>
        private static readonly double _linearTolerance = LinearSpeed.EpsilonTolerance.Length.Value * 100d;
        private static readonly double _angularTolerance = AngularSpeed.EpsilonTolerance.Length.Value * 100d;

        /// <summary>
        /// Yields null when no JointSettings is registered or it has no revolute speed; otherwise
        /// yields the Clone result of the configured speed, not the stored object.
        /// </summary>
        protected override IJointMeasurement RevoluteJointDefault => DefaultSettings.Get<JointSettings>()?.RevoluteJointSpeed?.Clone();

        protected override IJointMeasurement PrismaticJointDefault => DefaultSettings.Get<JointSettings>()?.PrismaticJointSpeed?.Clone();

        public JointSpeeds Clone()
        {
            return new JointSpeeds(this);
        }
    }
}
