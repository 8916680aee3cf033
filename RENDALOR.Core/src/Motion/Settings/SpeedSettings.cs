using System;
using System.Runtime.Serialization;
using RENDALOR.Units.Speed;
using Newtonsoft.Json;

namespace RENDALOR.Motion.Settings
{
    /// <summary>
    /// A class defining settings for the speed motion parameter.
    /// </summary>
    [DataContract]
    public class SpeedSettings : SettingsBase, IEquatable<SpeedSettings>
    {
        #region Constructors

        /// <summary>
        /// A copy constructor for an object that represents the speed settings associated with the
        /// motion of a robot.
        /// </summary>
        /// <param name="clonee">The <see cref="SpeedSettings"/> to use as the source for the clone operation.</param>
        protected SpeedSettings(SpeedSettings clonee) : base(clonee, false)
        {
            _positionSpeed = clonee?.PositionSpeed?.Clone();
            _orientationSpeed = clonee?.OrientationSpeed?.Clone();
            _jointSpeeds = clonee?.JointSpeeds?.Clone();
        }

        /// <summary>
        /// A constructor for an object that represents the speed settings associated with the motion of a robot.
        /// </summary>
        /// <param name="positionSpeed">Position speed.</param>
        /// <param name="orientationSpeed">Orientation speed.</param>
        /// <param name="alias">An optional alias.</param>
        public SpeedSettings(LinearSpeed positionSpeed, AngularSpeed orientationSpeed, string alias = null)
            : this(positionSpeed, orientationSpeed, null, alias)
        {
        }

        /// <summary>
        /// A constructor for an object that represents the speed settings associated with the motion of a robot.
        /// </summary>
        /// <param name="positionSpeed">Position speed.</param>
        /// <param name="orientationSpeed">Orientation speed.</param>
        /// <param name="jointSpeeds">The joint speeds.</param>
        /// <param name="alias">An optional alias.</param>
        [JsonConstructor]
        public SpeedSettings(LinearSpeed positionSpeed, AngularSpeed orientationSpeed, JointSpeeds jointSpeeds, string alias = null)
            : base(alias)
        {
            _positionSpeed = positionSpeed;
            _orientationSpeed = orientationSpeed;
            _jointSpeeds = jointSpeeds;
        }

        #endregion

        #region Properties

        private LinearSpeed _positionSpeed;

        /// <summary>
        /// Gets or sets the position speed.
        /// </summary>
        [DataMember]
        public LinearSpeed PositionSpeed
        {
            get => _positionSpeed;
            set
            {
                if (_positionSpeed == value)
                {
                    return;
                }
                _positionSpeed = value;
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(PositionSpeed));
            }
        }

        private AngularSpeed _orientationSpeed;

        /// <summary>
        /// Gets or sets the orientation speed.
        /// </summary>
        [DataMember]
        public AngularSpeed OrientationSpeed
        {
            get => _orientationSpeed;
            set
            {
                if (_orientationSpeed == value)
                {
                    return;
                }
                _orientationSpeed = value;
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(OrientationSpeed));
            }
        }

        private JointSpeeds _jointSpeeds;

        /// <summary>
        /// Gets or sets the joint speeds.
        /// </summary>
        [DataMember]
        public JointSpeeds JointSpeeds
        {
            get => _jointSpeeds;
            set
            {
                if (Equals(_jointSpeeds, value))
                {
                    return;
                }
                _jointSpeeds = value;
                OnPropertyChanged(nameof(JointSpeeds));
                OnPropertyChanged(nameof(IsValid));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Linear and angular speeds together, or a non-empty set of joint speeds, make the
        /// settings valid.
        /// </summary>
        public override bool IsValid => (PositionSpeed != null && OrientationSpeed != null) || JointSpeeds?.Count > 0;

        /// <summary>
        /// Returns a deep copy of the current instance.
        /// </summary>
        public override SettingsBase Clone()
        {
            return new SpeedSettings(this);
        }

        /// <summary>
        /// Reports whether another object is equal to the current object.
        /// </summary>
        public bool Equals(SpeedSettings other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return Identity.Equals(other.Identity) && Equals(PositionSpeed?.Value, other.PositionSpeed?.Value) && Equals(OrientationSpeed?.Value, other.OrientationSpeed?.Value) && Equals(JointSpeeds, other.JointSpeeds);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return Equals(obj as SpeedSettings);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = PositionSpeed != null ? PositionSpeed.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (OrientationSpeed != null ? OrientationSpeed.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (JointSpeeds != null ? JointSpeeds.GetHashCode() : 0);
                return hashCode;
            }
        }

        public static bool operator ==(SpeedSettings left, SpeedSettings right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(SpeedSettings left, SpeedSettings right)
        {
            return !Equals(left, right);
        }

        #endregion
    }
}
