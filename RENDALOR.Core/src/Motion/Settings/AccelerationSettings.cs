using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Helpers;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Resources;
using RENDALOR.Runtime;
using RENDALOR.Units;
using RENDALOR.Units.Acceleration;
using Newtonsoft.Json;

namespace RENDALOR.Motion.Settings
{
    /// <summary>
    /// A class defining settings for the acceleration motion parameter.
    /// </summary>
    [DataContract]
    public class AccelerationSettings : SettingsBase, IEquatable<AccelerationSettings>
    {
        #region Functions

        /// <summary>
        /// Creates an object that represents 
        /// the acceleration settings associated with the motion of a robot.
        /// </summary>
        /// <param name="alias">An alias to use when referring to this value.</param>
        /// <param name="settings">The acceleration motion settings.</param>
        /// <param name="position">The acceleration in linear units.</param>
        /// <param name="orientation">The acceleration in angular units.</param>
        [FunctionAttribute(
            "{D62FDA6F-6C0F-43D8-B313-746883C5E1A6}",
            "Acceleration Settings",
            "Acceleration",
            "",
            0)]
        [FunctionSuiteAttribute("{42898A05-F29A-427E-A30B-4BF16B40B623}", "Acceleration Settings", "Acceleration", "Creates a set of acceleration settings.", -1, "Acceleration")]
        [FunctionCategoryAttribute("2c1ace9f-a7b3-4e68-8345-72af3bb9df29")]
        [FunctionSubcategoryAttribute("831ee9ca-1ede-430d-8c68-02eba8338fa6")]
        public static void Create(
            [DefaultAttribute(null)]string alias,
            [DefaultAttribute(null)]LinearAcceleration position,
            [DefaultAttribute(null)]AngularAcceleration orientation,
            out AccelerationSettings settings)
        {
            var defaults = DefaultSettings.Get<AccelerationSettings>(false);
            // A missing argument falls back to the registered defaults. If no defaults exist, the
            // value stays null, and the constructor below then throws because no joint
            // accelerations are given either.
            var accelerationParm = position ?? defaults?.PositionAcceleration.Clone();
            var decelerationParm = orientation ?? defaults?.OrientationAcceleration.Clone();
            // The two-value constructor stores each argument as both the acceleration and the
            // deceleration, so each pair refers to one shared instance.
            settings = new AccelerationSettings(accelerationParm, decelerationParm, alias);
        }

        /// <summary>
        /// Creates an object that represents 
        /// the acceleration settings associated with the motion of a robot.
        /// </summary>
        /// <param name="alias">An alias to use when referring to this value.</param>
        /// <param name="settings">The acceleration motion settings.</param>
        /// <param name="mechanism">The defined mechanism that the motions will be performed on.</param>
        /// <param name="joint">The acceleration values in joint units.</param>
        [FunctionAttribute(
            "{F4815FC6-2F0E-4058-82C2-E6145062809F}",
            "Acceleration Settings",
            "Acceleration",
            "",
            1)]
        [FunctionSuiteAttribute("{42898A05-F29A-427E-A30B-4BF16B40B623}")]
        public static void Create(
            [DefaultAttribute(null)]string alias,
            Mechanism mechanism,
            List<double> joint,
            out AccelerationSettings settings)
        {
            // A null or empty joint list is not an error. The caller receives null settings
            // instead of an exception.
            settings = null;
            // Passed by ref because a single value comes back expanded to one entry per active
            // joint.
            if (!EnsureJointValuesAlign(mechanism, ref joint))
            {
                return;
            }
            // By this point the joint list's count matches ActiveJoints, so values pair with
            // joints by index.
            settings = new AccelerationSettings(new JointAccelerations(mechanism.ActiveJoints, joint.ToArray(), false), alias);
        }

        /// <summary>
        /// Creates an object that represents 
        /// the acceleration settings associated with the motion of a robot.
        /// </summary>
        /// <param name="alias">An alias to use when referring to this value.</param>
        /// <param name="settings">The acceleration motion settings.</param>
        /// <param name="mechanism">The defined mechanism that the motions will be performed on.</param>
        /// <param name="jointRatio">A list of joint ratio values correspondingly matching the mechanisms joints.</param>
        /// <param name="inPercent">When true, sets the acceleration of the corresponding joint to this value in a percentage representing its maximum value.</param>
        [FunctionAttribute(
            "{94DED62C-FCBC-4353-949F-5B46FEF804AB}",
            "Acceleration Settings",
            "Acceleration",
            "",
            2)]
        [FunctionSuiteAttribute("{42898A05-F29A-427E-A30B-4BF16B40B623}")]
        public static void Create(
            [DefaultAttribute(null)]string alias,
            Mechanism mechanism,
            List<double> jointRatio,
            [DefaultAttribute(true)]bool inPercent,
            out AccelerationSettings settings)
        {
            settings = null;
            // After this call jointRatio holds exactly one value per active joint, which keeps the
            // indexing below within range.
            if (!EnsureJointValuesAlign(mechanism, ref jointRatio))
            {
                return;
            }
            var joints = mechanism.ActiveJoints;
            var result = new List<double>(joints.Count);
            var index = 0;
            while (index < joints.Count)
            {
                // With inPercent a ratio of 50 becomes 0.5. Without it the value is used as the
                // fraction itself, so 0.5 means half.
                var value = inPercent ? jointRatio[index]/100 : jointRatio[index];
                // The joint's range maximum is taken as a magnitude. For example, a maximum of 200
                // and a ratio of 50 percent give 100.
                result.Add(Math.Abs(((IMeasurement)joints[index].Acceleration).Range.Max.Value)*value);
                index++;
            }
            // The scaled list already matches the joint count, so the second alignment check
            // passes it through unchanged.
            Create(alias, mechanism, result, out settings);
        }

        /// <summary>
        /// Creates an object that represents 
        /// the acceleration settings associated with the motion of a robot.
        /// </summary>
        /// <param name="alias">An alias to use when referring to this value.</param>
        /// <param name="settings">The acceleration motion settings.</param>
        /// <param name="position">The acceleration in linear units.</param>
        /// <param name="orientation">The acceleration in angular units.</param>
        /// <param name="mechanism">The defined mechanism that the motions will be performed on.</param>
        /// <param name="joint">The acceleration values in joint units.</param>
        [FunctionAttribute(
            "{157EA62C-A856-44E4-BD60-CB855068A257}",
            "Acceleration Settings",
            "Acceleration",
            "",
            3)]
        [FunctionSuiteAttribute("{42898A05-F29A-427E-A30B-4BF16B40B623}")]
        public static void Create(
            [DefaultAttribute(null)]string alias,
            LinearAcceleration position,
            AngularAcceleration orientation,
            Mechanism mechanism,
            List<double> joint,
            out AccelerationSettings settings)
        {
            // Joint settings are built first. If they fail, settings stay null and position and
            // orientation are discarded.
            Create(alias, mechanism, joint, out settings);
            if (settings == null)
            {
                return;
            }
            // Acceleration and deceleration each get their own clone, so unlike the two-value
            // constructor they are separate instances. A null argument leaves that pair null.
            settings.PositionAcceleration = position?.Clone();
            settings.PositionDeceleration = position?.Clone();
            settings.OrientationAcceleration = orientation?.Clone();
            settings.OrientationDeceleration = orientation?.Clone();
        }

        /// <summary>
        /// Creates an object that represents 
        /// the acceleration settings associated with the motion of a robot.
        /// </summary>
        /// <param name="alias">An alias to use when referring to this value.</param>
        /// <param name="settings">The acceleration motion settings.</param>
        /// <param name="position">The acceleration in linear units.</param>
        /// <param name="orientation">The acceleration in angular units.</param>
        /// <param name="mechanism">The defined mechanism that the motions will be performed on.</param>
        /// <param name="jointRatio">A list of joint ratio values correspondingly matching the mechanisms joints.</param>
        /// <param name="inPercent">When true, sets the acceleration of the corresponding joint to this value in a percentage representing its maximum value.</param>
        [FunctionAttribute(
            "{18C1D2F6-31E1-4426-BEF9-B8D00CEFDDD1}",
            "Acceleration Settings",
            "Acceleration",
            "",
            4)]
        [FunctionSuiteAttribute("{42898A05-F29A-427E-A30B-4BF16B40B623}")]
        public static void Create(
            [DefaultAttribute(null)]string alias,
            LinearAcceleration position,
            AngularAcceleration orientation,
            Mechanism mechanism,
            List<double> jointRatio,
            [DefaultAttribute(true)]bool inPercent,
            out AccelerationSettings settings)
        {
            // Same order as the overload above: joint ratios first, and linear and angular values
            // only when that succeeded.
            Create(alias, mechanism, jointRatio, inPercent, out settings);
            if (settings == null)
            {
                return;
            }
            settings.PositionAcceleration = position?.Clone();
            settings.PositionDeceleration = position?.Clone();
            settings.OrientationAcceleration = orientation?.Clone();
            settings.OrientationDeceleration = orientation?.Clone();
        }

        /// <summary>
        /// Returns false only for a null or empty list. A present list requires a mechanism, and
        /// then holds either one value or one value per active joint; anything else throws.
        /// </summary>
        private static bool EnsureJointValuesAlign(Mechanism mechanism, ref List<double> values)
        {
            if (values != null && values.Count != 0)
            {
                if (mechanism == null)
                {
                    throw new ArgumentMissingAlert(AlertTopics.Argument, AlertLevel.Error, "Acceleration settings creation failed.", "Please enter a valid mechanism for which to adjust joint accelerations.");
                }
                var joints = mechanism.ActiveJoints;
                // A single value is broadcast. For example, [30] on a mechanism with six active
                // joints becomes six values of 30.
                if (values.Count != 1)
                {
                    if (values.Count != joints.Count)
                    {
                        throw new ArgumentInvalidAlert("Acceleration settings creation failed.", $"The acceleration values ({values.Count}) do not match the mechanism joints ({mechanism.DegreesOfFreedom}).");
                    }
                }
                else
                {
                    values = CollectionHelpers.FillList(values[0], joints.Count);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the properties of the Acceleration.
        /// </summary>
        /// <param name="acceleration">The Acceleration to retrieve the properties from.</param>
        /// <param name="positionAcceleration">Returns the current position acceleration representing the amount of positional acceleration applied with each path directive.</param>
        /// <param name="orientationAcceleration">Returns the current orientation acceleration representing the amount of angular acceleration applied with each path directive.</param>
        /// <param name="positionDeceleration">Returns the current position deceleration representing the amount of positional deceleration applied with each path directive.</param>
        /// <param name="orientationDeceleration">Returns the current orientation deceleration representing the amount of angular deceleration applied with each path directive.</param>
        /// <param name="joint">Returns the current joint accelerations representing the amount of joint acceleration used for path directives.</param>
        public static void GetProperties(
            AccelerationSettings acceleration,
            out LinearAcceleration positionAcceleration,
            out LinearAcceleration positionDeceleration,
            out AngularAcceleration orientationAcceleration,
            out AngularAcceleration orientationDeceleration,
            out List<IJointAcceleration> joint)
        {
            // A null settings object yields null for every output. The outputs are the instance's
            // own members as returned by the getters, not clones.
            positionAcceleration = acceleration?.PositionAcceleration;
            positionDeceleration = acceleration?.PositionDeceleration;
            orientationAcceleration = acceleration?.OrientationAcceleration;
            orientationDeceleration = acceleration?.OrientationDeceleration;
            // The joint output is a new list, so changing the list itself does not alter
            // JointAccelerations.
            joint = acceleration?.JointAccelerations?.ToMeasurements().ToList();
        }

        #endregion

        #region Constructors

        /// <summary>
        /// A constructor for an object that represents 
        /// the acceleration settings associated with the motion of a robot.
        /// </summary>
        /// <param name="alias">An optional alias.</param>
        public AccelerationSettings(string alias = null)
            : base(alias)
        {
            // Joint accelerations are not taken from the defaults. This instance therefore passes
            // validation only if the defaults supply both position and orientation acceleration.
            var settings = DefaultSettings.Get<AccelerationSettings>(false);
            // Values are taken through Clone rather than by holding the defaults' own objects.
            _positionAcceleration = settings.PositionAcceleration.Clone();
            _positionDeceleration = settings.PositionDeceleration.Clone();
            _orientationAcceleration = settings.OrientationAcceleration.Clone();
            _orientationDeceleration = settings.OrientationDeceleration.Clone();
            if (!IsValid)
            {
                throw new ArgumentInvalidAlert("Acceleration settings construction failed.", "position, orientation");
            }
        }

        /// <summary>
        /// A copy constructor for an object that represents the acceleration settings 
        /// associated with the motion of a robot.
        /// </summary>
        /// <param name="clonee">The <see cref="AccelerationSettings"/> to use as the source for the clone operation.</param>
        protected AccelerationSettings(AccelerationSettings clonee) : base(clonee, false)
        {
            // A null clonee leaves every member null, and the validity check below then throws.
            _positionAcceleration = clonee?.PositionAcceleration?.Clone();
            _positionDeceleration = clonee?.PositionDeceleration?.Clone();
            _orientationAcceleration = clonee?.OrientationAcceleration?.Clone();
            _orientationDeceleration = clonee?.OrientationDeceleration?.Clone();
            _jointAccelerations = clonee?.JointAccelerations?.Clone();

            // Cloning an invalid instance throws here, so Clone cannot return invalid settings.
            if (!IsValid)
            {
                throw new ArgumentInvalidAlert("Acceleration settings construction failed.", "position, orientation, joint");
            }
        }

        /// <summary>
        /// A constructor for an object that represents the acceleration settings associated with the motion of a robot.
        /// </summary>
        /// <param name="jointAccelerations">The joint accelerations.</param>
        /// <param name="alias">An optional alias</param>
        public AccelerationSettings(JointAccelerations jointAccelerations, string alias = null)
            : this(null, null, null, null, jointAccelerations, alias)
        {
        }

        /// <summary>
        /// A constructor for an object that represents the acceleration settings associated with the motion of a robot.
        /// </summary>
        /// <param name="positionAcceleration">Position Acceleration.</param>
        /// <param name="orientationAcceleration">Orientation Acceleration.</param>
        /// <param name="alias">An optional alias</param>
        public AccelerationSettings(LinearAcceleration positionAcceleration, AngularAcceleration orientationAcceleration, string alias = null)
            : this(positionAcceleration, positionAcceleration, orientationAcceleration, orientationAcceleration, null, alias)
        {
        }

        /// <summary>
        /// A constructor for an object that represents the acceleration settings associated with the motion of a robot.
        /// </summary>
        /// <param name="positionAcceleration">Position Acceleration.</param>
        /// <param name="positionDeceleration">Position Deceleration.</param>
        /// <param name="orientationAcceleration">Orientation Acceleration.</param>
        /// <param name="orientationDeceleration">Orientation Deceleration.</param>
        /// <param name="jointAccelerations">The joint accelerations.</param>
        /// <param name="alias">An optional alias</param>
        [JsonConstructor]
        public AccelerationSettings(
            LinearAcceleration positionAcceleration, 
            LinearAcceleration positionDeceleration, 
            AngularAcceleration orientationAcceleration, 
            AngularAcceleration orientationDeceleration, 
            JointAccelerations jointAccelerations, 
            string alias = null) : base(alias)
        {
            // Arguments are stored as given, without cloning.
            _positionAcceleration = positionAcceleration;
            _positionDeceleration = positionDeceleration;
            _orientationAcceleration = orientationAcceleration;
            _orientationDeceleration = orientationDeceleration;
            _jointAccelerations = jointAccelerations;
            // An all-zero joint set is treated as unspecified. It is rebuilt and raised to each
            // joint's maximum. This changes the object the caller passed in.
            if (JointAccelerations != null && JointAccelerations.IsZeroed(false))
            {
                JointAccelerations.RebuildAsDefault();
                JointAccelerations.SetToMax();
            }
            // Decelerations play no part in validity. Either position and orientation acceleration
            // together, or a non-empty joint set, is enough.
            if (!IsValid)
            {
                throw new ArgumentInvalidAlert("Acceleration settings construction failed.", "position, orientation, joint");
            }
        }

        #endregion

        #region Fields

        private LinearAcceleration _positionAcceleration;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the position acceleration.
        /// </summary>
        [DataMember]
        public LinearAcceleration PositionAcceleration
        {
            get => _positionAcceleration;
            set
            {
                // Assigning a value that compares equal raises no change notifications.
                if (_positionAcceleration == value)
                {
                    return;
                }
                _positionAcceleration = value;
                // Validity depends on this property, so bindings on IsValid are refreshed too.
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(PositionAcceleration));
            }
        }

        private LinearAcceleration _positionDeceleration;

        /// <summary>
        /// Gets or sets the position deceleration.
        /// </summary>
        [DataMember]
        public LinearAcceleration PositionDeceleration
        {
            get => _positionDeceleration;
            set
            {
                if (_positionDeceleration == value)
                {
                    return;
                }
                // Deceleration does not affect IsValid, so only this property's change is raised.
                _positionDeceleration = value;
                OnPropertyChanged(nameof(PositionDeceleration));
            }
        }

        private AngularAcceleration _orientationAcceleration;

        /// <summary>
        /// Gets or sets the orientation acceleration.
        /// </summary>
        [DataMember]
        public AngularAcceleration OrientationAcceleration
        {
            get => _orientationAcceleration;
            set
            {
                if (_orientationAcceleration == value)
                {
                    return;
                }
                _orientationAcceleration = value;
                // Validity depends on this property, so bindings on IsValid are refreshed too.
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(OrientationAcceleration));
            }
        }

        private AngularAcceleration _orientationDeceleration;

        /// <summary>
        /// Gets or sets the orientation deceleration.
        /// </summary>
        [DataMember]
        public AngularAcceleration OrientationDeceleration
        {
            get => _orientationDeceleration;
            set
            {
                if (_orientationDeceleration == value)
                {
                    return;
                }
                _orientationDeceleration = value;
                OnPropertyChanged(nameof(OrientationDeceleration));
            }
        }

        private JointAccelerations _jointAccelerations;

        /// <summary>
        /// Gets or sets the joint accelerations.
        /// </summary>
        [DataMember]
        public JointAccelerations JointAccelerations
        {
            get => _jointAccelerations;
            set
            {
                // Value equality is used here. An equal but distinct instance is ignored, and the
                // existing instance is kept.
                if (Equals(_jointAccelerations, value))
                {
                    return;
                }
                _jointAccelerations = value;
                OnPropertyChanged(nameof(JointAccelerations));
                // A joint set can make the settings valid on its own, so IsValid is refreshed.
                OnPropertyChanged(nameof(IsValid));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets whether the settings are currently considered valid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // Linear and angular acceleration together make the settings valid whatever the
                // joints hold.
                if (PositionAcceleration != null && OrientationAcceleration != null)
                {
                    return true;
                }
                var joints = JointAccelerations;
                if (joints == null)
                {
                    return false;
                }
                // A joint set with no entries does not count.
                return joints.Count > 0;
            }
        }

        /// <summary>
        /// Returns a deep copy of the current instance.
        /// </summary>
        public override SettingsBase Clone()
        {
            return new AccelerationSettings(this);
        }

        /// <summary>
        /// Merges the current settings with new settings.
        /// </summary>
        /// <param name="newSettings">The settings to merge together.</param>
        public void Merge(AccelerationSettings newSettings)
        {
            // A null argument leaves the settings unchanged.
            if (newSettings == null)
            {
                return;
            }
            // Only non-null incoming values overwrite. Acceleration is merged before deceleration,
            // so a deceleration fallback copies the already merged acceleration.
            if (newSettings.PositionAcceleration != null)
            {
                PositionAcceleration = newSettings.PositionAcceleration.Clone();
            }
            if (newSettings.PositionDeceleration != null)
            {
                PositionDeceleration = newSettings.PositionDeceleration.Clone();
            }
            else if (PositionAcceleration != null)
            {
                PositionDeceleration = PositionAcceleration.Clone();
            }
            if (newSettings.OrientationAcceleration != null)
            {
                OrientationAcceleration = newSettings.OrientationAcceleration.Clone();
            }
            if (newSettings.OrientationDeceleration != null)
            {
                OrientationDeceleration = newSettings.OrientationDeceleration.Clone();
            }
            else if (OrientationAcceleration != null)
            {
                OrientationDeceleration = OrientationAcceleration.Clone();
            }
            // Joint accelerations are replaced as a whole, not merged joint by joint.
            if (newSettings.JointAccelerations != null)
            {
                JointAccelerations = newSettings.JointAccelerations.Clone();
            }
        }

        /// <summary>
        /// Reports whether another object is equal to the current object.
        /// </summary>
        /// <param name="other">The motion settings to compare with the current object.</param>
        public bool Equals(AccelerationSettings other)
        {
            // ReferenceEquals avoids the overloaded == operator, which would call back into
            // Equals.
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // The measurements are compared by their Value, so distinct instances holding the same
            // Value count as equal. Identity comes from the base class.
            return Identity.Equals(other.Identity) && Equals(PositionAcceleration?.Value, other.PositionAcceleration?.Value) && Equals(PositionDeceleration?.Value, other.PositionDeceleration?.Value) && Equals(OrientationAcceleration?.Value, other.OrientationAcceleration?.Value) && Equals(OrientationDeceleration?.Value, other.OrientationDeceleration?.Value) && Equals(JointAccelerations, other.JointAccelerations);
        }

        /// <summary>
        /// Reports whether another object is equal to the current object.
        /// </summary>
        /// <param name="obj">The motion settings to compare to the current object.</param>
        public override bool Equals(object obj)
        {
            // An object of another type casts to null and compares unequal.
            return Equals(obj as AccelerationSettings);
        }

        /// <summary>
        /// Returns a hash code for the current object.
        /// </summary>
        public override int GetHashCode()
        {
            // Unchecked lets the multiplications wrap instead of throwing on overflow.
            unchecked
            {
                // Null members contribute 0 to the hash.
                var hashCode = PositionAcceleration != null ? PositionAcceleration.GetHashCode() : 0;
                hashCode = (hashCode*397) ^ (PositionDeceleration != null ? PositionDeceleration.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (OrientationAcceleration != null ? OrientationAcceleration.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (OrientationDeceleration != null ? OrientationDeceleration.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (JointAccelerations != null ? JointAccelerations.GetHashCode() : 0);
                return hashCode;
            }
        }

        /// <summary>
        /// Compares two objects for equivalence.
        /// </summary>
        /// <param name="left">The left hand object in the equivalence comparison.</param>
        /// <param name="right">The right hand object in the equivalence comparison.</param>
        public static bool operator ==(AccelerationSettings left, AccelerationSettings right)
        {
            // Static object.Equals handles nulls first, so two nulls compare equal and one null
            // compares unequal.
            return Equals(left, right);
        }

        /// <summary>
        /// Compares two objects for nonequivalence.
        /// </summary>
        /// <param name="left">The left hand object in the nonequivalence comparison.</param>
        /// <param name="right">The right hand object in the nonequivalence comparison.</param>
        public static bool operator !=(AccelerationSettings left, AccelerationSettings right)
        {
            return !Equals(left, right);
        }

        #endregion
    }
}
