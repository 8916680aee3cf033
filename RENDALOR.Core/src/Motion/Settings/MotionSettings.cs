using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RENDALOR.Motion.Settings.Kinematics;
using RENDALOR.Motion.Validation;
using RENDALOR.Procedures.Actions;
using RENDALOR.Runtime;
using RENDALOR.Units.Time;
using Newtonsoft.Json;

namespace RENDALOR.Motion.Settings
{
    /// <summary>
    /// The settings describing a motion: its target, space, speeds, accelerations, blending,
    /// duration, synchronization and kinematics.
    /// </summary>
    [DataContract]
    public class MotionSettings : SettingsBase, IEquatable<MotionSettings>, IMotionActionSettings
    {
        #region Fields

        private Target _target;
        private MotionSpace _space;
        private SpeedSettings _speedSettings;
        private AccelerationSettings _accelerationSettings;
        private BlendSettings _blendSettings;
        private Seconds _duration;
        private SyncSettings _sync;
        private KinematicSettings _kinematicSettings;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates motion settings from copies of the registered default speed, acceleration and
        /// blend settings.
        /// </summary>
        public MotionSettings()
        {
            _speedSettings = (SpeedSettings)DefaultSettings.Get<SpeedSettings>(false)?.Clone();
            _accelerationSettings = (AccelerationSettings)DefaultSettings.Get<AccelerationSettings>(false)?.Clone();
            _blendSettings = (BlendSettings)DefaultSettings.Get<BlendSettings>(false)?.Clone();
        }

        /// <summary>
        /// Copies motion settings; a null clonee gives empty settings.
        /// </summary>
        /// <param name="clonee">The settings to copy.</param>
        /// <param name="cloneSubSettings">Whether the sub-settings are cloned too, rather than shared.</param>
        public MotionSettings(MotionSettings clonee, bool cloneSubSettings = false) : base(clonee?.Identity?.Clone(false))
        {
            if (clonee == null)
                return;

            _target = clonee.Target;
            _space = clonee.Space;
            _duration = clonee.Duration;
            _sync = clonee.Sync;
            _speedSettings = cloneSubSettings ? (SpeedSettings)clonee.SpeedSettings?.Clone() : clonee.SpeedSettings;
            _accelerationSettings = cloneSubSettings ? (AccelerationSettings)clonee.AccelerationSettings?.Clone() : clonee.AccelerationSettings;
            _blendSettings = cloneSubSettings ? (BlendSettings)clonee.BlendSettings?.Clone() : clonee.BlendSettings;
            _kinematicSettings = cloneSubSettings ? (KinematicSettings)clonee.KinematicSettings?.Clone() : clonee.KinematicSettings;
        }

        [JsonConstructor]
        public MotionSettings(
            MotionSpace space,
            SpeedSettings speedSettings,
            AccelerationSettings accelerationSettings,
            BlendSettings blendSettings,
            Seconds duration = default,
            SyncSettings sync = null,
            KinematicSettings kinematicSettings = null)
        {
            _space = space;
            _speedSettings = speedSettings;
            _accelerationSettings = accelerationSettings;
            _blendSettings = blendSettings;
            _duration = duration;
            _sync = sync;
            _kinematicSettings = kinematicSettings;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The target of the motion.
        /// </summary>
        [DataMember]
        public Target Target
        {
            get => _target;
            set
            {
                if (Equals(_target, value))
                    return;

                _target = value;
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(Target));
            }
        }

        /// <summary>
        /// The space the motion is interpolated in.
        /// </summary>
        [DataMember]
        public MotionSpace Space
        {
            get => _space;
            set
            {
                if (_space == value)
                    return;

                _space = value;
                OnPropertyChanged(nameof(Space));
            }
        }

        /// <summary>
        /// The speeds of the motion.
        /// </summary>
        [DataMember]
        public SpeedSettings SpeedSettings
        {
            get => _speedSettings;
            set
            {
                if (Equals(_speedSettings, value))
                    return;

                _speedSettings = value;
                OnPropertyChanged(nameof(SpeedSettings));
            }
        }

        /// <summary>
        /// The accelerations of the motion.
        /// </summary>
        [DataMember]
        public AccelerationSettings AccelerationSettings
        {
            get => _accelerationSettings;
            set
            {
                if (Equals(_accelerationSettings, value))
                    return;

                _accelerationSettings = value;
                OnPropertyChanged(nameof(AccelerationSettings));
            }
        }

        /// <summary>
        /// How the motion blends into the next one.
        /// </summary>
        [DataMember]
        public BlendSettings BlendSettings
        {
            get => _blendSettings;
            set
            {
                if (Equals(_blendSettings, value))
                    return;

                _blendSettings = value;
                OnPropertyChanged(nameof(BlendSettings));
            }
        }

        /// <summary>
        /// The programmed duration of the motion; zero leaves the duration to the speed and
        /// acceleration limits.
        /// </summary>
        [DataMember]
        public Seconds Duration
        {
            get => _duration;
            set
            {
                if (_duration == value)
                    return;

                _duration = value;
                OnPropertyChanged(nameof(Duration));
            }
        }

        /// <summary>
        /// The synchronization of the motion with motions of other procedures.
        /// </summary>
        [DataMember]
        public SyncSettings Sync
        {
            get => _sync;
            set
            {
                if (Equals(_sync, value))
                    return;

                _sync = value;
                OnPropertyChanged(nameof(Sync));
            }
        }

        /// <summary>
        /// The settings of the kinematic solving of the motion.
        /// </summary>
        [DataMember]
        public KinematicSettings KinematicSettings
        {
            get => _kinematicSettings;
            set
            {
                if (Equals(_kinematicSettings, value))
                    return;

                _kinematicSettings = value;
                OnPropertyChanged(nameof(KinematicSettings));
            }
        }

        /// <summary>
        /// Settings are valid once they have a target.
        /// </summary>
        public override bool IsValid => Target != null;

        #endregion

        #region Methods

        /// <inheritdoc />
        public override SettingsBase Clone()
        {
            return new MotionSettings(this, true);
        }

        /// <summary>
        /// Copies the settings.
        /// </summary>
        /// <param name="cloneSubSettings">Whether the sub-settings are cloned too, rather than shared.</param>
        public MotionSettings Clone(bool cloneSubSettings)
        {
            return new MotionSettings(this, cloneSubSettings);
        }

        /// <summary>
        /// Compares the settings with other settings and gathers all mismatches; returns true only
        /// when none were found.
        /// </summary>
        public bool Validate(string parentIdentifier, MotionSettings other, TestTolerances testTolerances, out List<Exception> exceptions)
        {
            exceptions = new List<Exception>();

            if (other == null)
            {
                exceptions.Add(new Exception($"{parentIdentifier}, expected motion settings but found null."));
                return false;
            }

            if (!Validation.Helpers.ValidateSpace(parentIdentifier + ".Space", Space, other.Space, out var currentExceptions))
                exceptions.AddRange(currentExceptions);

            if (!Validation.Helpers.ValidateDuration(parentIdentifier + ".Duration", Duration, other.Duration, testTolerances.TimeTolerance, out currentExceptions))
                exceptions.AddRange(currentExceptions);

            if (SpeedSettings != null && other.SpeedSettings != null)
            {
                if (!Validation.Helpers.ValidateValue(parentIdentifier + ".PositionSpeed", SpeedSettings.PositionSpeed?.Value.Value ?? double.NaN, other.SpeedSettings.PositionSpeed?.Value.Value ?? double.NaN, testTolerances.PositionSpeedTolerance.Value, out currentExceptions))
                    exceptions.AddRange(currentExceptions);

                if (!Validation.Helpers.ValidateValue(parentIdentifier + ".OrientationSpeed", SpeedSettings.OrientationSpeed?.Value.Value ?? double.NaN, other.SpeedSettings.OrientationSpeed?.Value.Value ?? double.NaN, testTolerances.OrientationSpeedTolerance.Value, out currentExceptions))
                    exceptions.AddRange(currentExceptions);

                if (!Validation.Helpers.ValidateJointSpeeds(parentIdentifier + ".JointSpeeds", SpeedSettings.JointSpeeds, other.SpeedSettings.JointSpeeds, testTolerances.JointSpeedsTolerance, out currentExceptions))
                    exceptions.AddRange(currentExceptions);
            }
            else if (SpeedSettings != other.SpeedSettings)
            {
                exceptions.Add(new Exception($"{parentIdentifier}.SpeedSettings, expected {SpeedSettings?.ToString() ?? "null"} but found {other.SpeedSettings?.ToString() ?? "null"}."));
            }

            if (AccelerationSettings != null && other.AccelerationSettings != null)
            {
                if (!Validation.Helpers.ValidateValue(parentIdentifier + ".PositionAcceleration", AccelerationSettings.PositionAcceleration?.Value.Value ?? double.NaN, other.AccelerationSettings.PositionAcceleration?.Value.Value ?? double.NaN, testTolerances.PositionAccelerationTolerance.Value, out currentExceptions))
                    exceptions.AddRange(currentExceptions);

                if (!Validation.Helpers.ValidateValue(parentIdentifier + ".OrientationAcceleration", AccelerationSettings.OrientationAcceleration?.Value.Value ?? double.NaN, other.AccelerationSettings.OrientationAcceleration?.Value.Value ?? double.NaN, testTolerances.OrientationAccelerationTolerance.Value, out currentExceptions))
                    exceptions.AddRange(currentExceptions);

                if (!Validation.Helpers.ValidateJointAccelerations(parentIdentifier + ".JointAccelerations", AccelerationSettings.JointAccelerations, other.AccelerationSettings.JointAccelerations, testTolerances.JointAccelerationsTolerance, out currentExceptions))
                    exceptions.AddRange(currentExceptions);
            }
            else if (AccelerationSettings != other.AccelerationSettings)
            {
                exceptions.Add(new Exception($"{parentIdentifier}.AccelerationSettings, expected {AccelerationSettings?.ToString() ?? "null"} but found {other.AccelerationSettings?.ToString() ?? "null"}."));
            }

            if (BlendSettings != null && other.BlendSettings != null)
            {
                if (!BlendSettings.Validate(parentIdentifier + ".BlendSettings", other.BlendSettings, testTolerances, out currentExceptions))
                    exceptions.AddRange(currentExceptions);
            }
            else if (BlendSettings != other.BlendSettings)
            {
                exceptions.Add(new Exception($"{parentIdentifier}.BlendSettings, expected {BlendSettings?.ToString() ?? "null"} but found {other.BlendSettings?.ToString() ?? "null"}."));
            }

            return exceptions.Count == 0;
        }

        /// <summary>
        /// Reports whether other settings describe the same motion.
        /// </summary>
        public bool Equals(MotionSettings other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return Identity.Equals(other.Identity)
                   && Equals(Target, other.Target)
                   && Space == other.Space
                   && Equals(SpeedSettings, other.SpeedSettings)
                   && Equals(AccelerationSettings, other.AccelerationSettings)
                   && Equals(BlendSettings, other.BlendSettings)
                   && Duration.Equals(other.Duration)
                   && Equals(Sync, other.Sync)
                   && Equals(KinematicSettings, other.KinematicSettings);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return Equals(obj as MotionSettings);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = Target != null ? Target.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (int)Space;
                hashCode = (hashCode * 397) ^ (SpeedSettings != null ? SpeedSettings.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (AccelerationSettings != null ? AccelerationSettings.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (BlendSettings != null ? BlendSettings.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ Duration.Value.GetHashCode();
                return hashCode;
            }
        }

        public static bool operator ==(MotionSettings left, MotionSettings right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(MotionSettings left, MotionSettings right)
        {
            return !Equals(left, right);
        }

        #endregion
    }
}
