namespace RENDALOR.Motion {
    using RENDALOR;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Units.Acceleration;
    using Units;
    using Objects;
    using Objects.Mechanisms;
    using RENDALOR.Runtime;
    using RENDALOR.Motion.Settings;

    /// <summary>
    /// 
    /// Represents a collection of joint accelerations for a robot.
    /// 
    /// The index of each joint in the instance array corresponds to the
    /// robot's joint index, and each array element is the acceleration of
    /// that joint.
    /// 
    /// </summary>
    [DataContract]
    public class JointAccelerations : JointMeasurements<IJointAcceleration, AngularAcceleration, LinearAcceleration>, ICloneable<JointAccelerations> {
        private static double _linearTolerance;
        private static double _angularTolerance;

        /// <summary>
        /// This initializer runs per instance after the static constructor, so it always sees the
        /// scaled value and not the field's default of zero.
        /// </summary>
        internal override double LinearTolerance { get; } = _linearTolerance;

        internal override double AngularTolerance { get; } = _angularTolerance;

        /// <summary>
        /// Runs once, before the first instance is built, so every instance's tolerance properties
        /// read the values set here. Each tolerance is 100 times the unit type's own epsilon,
        /// making comparisons looser than that epsilon.
        /// </summary>
        static JointAccelerations() {
            _linearTolerance = LinearAcceleration.EpsilonTolerance.Length.Value * 100d;
            _angularTolerance = AngularAcceleration.EpsilonTolerance.Length.Value * 100d;
        }

        public JointAccelerations(IReadOnlyList<Joint> joints, double[] values = null, bool clamp = true) : base(
            joints, values, clamp) { }

        /// <summary>
        /// Newtonsoft.Json uses this constructor when deserializing, so it must keep taking the
        /// measurement list in its serialized form.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public JointAccelerations(IList<IJointAcceleration> measurements) : base(measurements) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="jointTypes">Joint type for each of "values"</param>
        /// <param name="values">Joint Accelerations</param>
        public JointAccelerations(JointType[] jointTypes, IEnumerable<double> values, IEnumerable<double> min, IEnumerable<double> max):
            base(jointTypes, values, min, max) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="jointTypes">Joint type for each element</param>
        /// <param name="revolute">Joint Accelerations to fill in for all revolute joint indices</param>
        /// <param name="prismatic">Joint Accelerations to fill in for all prismatic joint indices</param>
        public JointAccelerations(JointType[] jointTypes, AngularAcceleration revolute, LinearAcceleration prismatic) :
            base(jointTypes, revolute, prismatic) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="revolute">Joint Accelerations to fill in for all revolute joint indices</param>
        /// <param name="prismatic">Joint Accelerations to fill in for all prismatic joint indices</param>
        public JointAccelerations(Mechanism mechanism, AngularAcceleration revolute, LinearAcceleration prismatic):
            base(mechanism, revolute, prismatic) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="values">Array of joint accelerations to match mechanism joints</param>
        public JointAccelerations(Mechanism mechanism, IEnumerable<IMeasurement> values) : base(mechanism, values) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="values">Array of joint accelerations to match mechanism joints</param>
        public JointAccelerations(Mechanism mechanism, IEnumerable<IUnitizedValue> values) : base(mechanism, values) { }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="clonee"></param>
        public JointAccelerations(JointAccelerations clonee) : base(clonee) { }

        /// <summary>
        /// The null-conditional chain yields null if the settings lookup returns null or the
        /// setting is unset. Callers of this default must handle a null joint measurement.
        /// </summary>
        protected override IJointMeasurement RevoluteJointDefault {
            // The stored setting is cloned rather than returned directly, so the instance receives
            // its own object instead of the one held in the settings.
            get => DefaultSettings.Get<JointSettings>(false)?.RevoluteJointAcceleration?.Clone();
        }
        protected override IJointMeasurement PrismaticJointDefault {
            get => DefaultSettings.Get<JointSettings>(false)?.PrismaticJointAcceleration?.Clone();
        }
        
        /// <summary>
        /// Builds the copy through the copy constructor, so any copying rules in the base class
        /// apply here too.
        /// </summary>
        public JointAccelerations Clone()
        {
            return new JointAccelerations(this);
        }
    }
}
