using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using RENDALOR.Motion.Discretization;
using RENDALOR.Objects.Parts;
using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Motion.Planning.Settings
{
    /// <summary>
    /// Settings used for target computing (inverse kinematics)
    /// </summary>
    [DataContract]
    public class TargetSolvingSettings : SettingsBase, IEquatable<TargetSolvingSettings>
    {
        private const string TargetSolvingSettingsComponent = "{64A2D949-A317-40B2-A2EC-BB0AE88ADB71}";
        private bool mTargetDiagnosis;
        private bool mCollisionDiagnosis;
        private List<Part> mCollisionEnvironment;
        private bool mAllowConfigurationChangeInJointSpace;
        private bool mAllowToolOrientationChange;
        private bool mAllowConfigurationChangeInCartesianSpace;
        private bool mRawPathSamplingOnPrimitiveGeometry;
        private SamplingSettings mTargetSolvingResolution;
        private bool mApplyKinematicConstraintsOnPath;

        /// <summary>
        /// Creates Settings or uses existing from database (if not null)
        /// </summary>
        /// <param name="instance">A settings instance</param>
        /// <param name="targetDiagnosis">Enable target diagnosis</param>
        /// <param name="collisionDiagnosis">Enable collision diagnosis</param>
        /// <param name="collisionEnvironment">The collision environment (null -> none)</param>
        /// <param name="allowConfigurationChangeInJointSpace">Allow configuration change in joint space</param>
        /// <param name="allowToolOrientationChange">Allow optimizing tool orientation (optional redundancy)</param>
        /// <param name="allowConfigurationChangeInCartesianSpace">Allow configuration change in Cartesian space</param>
        /// <param name="rawPathSamplingOnPrimitiveGeometry">Fallback on raw path sampling if part geometry is primitive</param>
        /// <param name="targetSolvingResolution">The target solving resolution</param>
        /// <param name="settings">The output settings</param>
        public static void Create([Hidden] [Cached(true)] ref TargetSolvingSettings instance,
        [Default(false)] bool targetDiagnosis,
        [Default(false)] bool collisionDiagnosis,
        [Default(null)] List<Part> collisionEnvironment,
        [Default(true)] bool allowConfigurationChangeInJointSpace,
        [Default(false)] bool allowToolOrientationChange,
        [Default(false)] bool allowConfigurationChangeInCartesianSpace,
        [Default(false)] bool rawPathSamplingOnPrimitiveGeometry,
        [Default(null)] SamplingSettings targetSolvingResolution,
        out TargetSolvingSettings settings)
        {
            // ApplyKinematicConstraintsOnPath is not passed here, so settings built by Create
            // always keep its default of false.
            settings = new TargetSolvingSettings(targetDiagnosis, collisionDiagnosis, collisionEnvironment, allowConfigurationChangeInJointSpace, allowToolOrientationChange, allowConfigurationChangeInCartesianSpace, rawPathSamplingOnPrimitiveGeometry, targetSolvingResolution);
            // Reuse the cached instance when it is value-equal, so callers keep the same reference
            // and do not see a change. Otherwise the new settings replace the cache.
            if (instance != null && instance.Equals(settings))
                settings = instance;
            else
                instance = settings;
        }

        /// <inheritdoc />
        [JsonConstructor]
        public TargetSolvingSettings(bool targetDiagnosis = false,
        bool collisionDiagnosis = false,
        List<Part> collisionEnvironment = null,
        bool allowConfigurationChangeInJointSpace = true,
        bool allowToolOrientationChange = false,
        bool allowConfigurationChangeInCartesianSpace = false,
        bool rawPathSamplingOnPrimitiveGeometry = false,
        SamplingSettings targetSolvingResolution = null,
        bool applyKinematicConstraintsOnPath = false)
        {
            this.mTargetDiagnosis = targetDiagnosis;
            this.mCollisionDiagnosis = collisionDiagnosis;
            // The list is stored by reference, not copied. Later edits to the caller's list show
            // up here and change the hash code.
            this.mCollisionEnvironment = collisionEnvironment;
            this.mAllowConfigurationChangeInJointSpace = allowConfigurationChangeInJointSpace;
            this.mAllowToolOrientationChange = allowToolOrientationChange;
            this.mAllowConfigurationChangeInCartesianSpace = allowConfigurationChangeInCartesianSpace;
            this.mRawPathSamplingOnPrimitiveGeometry = rawPathSamplingOnPrimitiveGeometry;
            // A null resolution becomes coarse sampling, so this constructor always leaves
            // TargetSolvingResolution non-null and IsValid can read it.
            this.mTargetSolvingResolution = targetSolvingResolution ?? new SamplingSettings(SolvingFidelity.Coarse);
            this.mApplyKinematicConstraintsOnPath = applyKinematicConstraintsOnPath;
        }

        /// <inheritdoc />
        protected TargetSolvingSettings(TargetSolvingSettings clonee)
        : base(clonee, false)
        {
            this.mTargetDiagnosis = clonee.TargetDiagnosis;
            this.mCollisionDiagnosis = clonee.CollisionDiagnosis;
            // The clone shares the same list instance with the original.
            this.mCollisionEnvironment = clonee.CollisionEnvironment;
            this.mAllowConfigurationChangeInJointSpace = clonee.AllowConfigurationChangeInJointSpace;
            this.mAllowToolOrientationChange = clonee.AllowToolOrientationChange;
            this.mAllowConfigurationChangeInCartesianSpace = clonee.AllowConfigurationChangeInCartesianSpace;
            this.mRawPathSamplingOnPrimitiveGeometry = clonee.RawPathSamplingOnPrimitiveGeometry;
            // The clone shares the same sampling settings instance with the original.
            this.mTargetSolvingResolution = clonee.TargetSolvingResolution;
            this.mApplyKinematicConstraintsOnPath = clonee.ApplyKinematicConstraintsOnPath;
        }

        /// <summary>
        ///  Gets whether to do target diagnosis
        /// </summary>
        [DataMember]
        public bool TargetDiagnosis
        {
            get => mTargetDiagnosis;
            private set
            {
                if (mTargetDiagnosis == value)
                    return;
                mTargetDiagnosis = value;
                OnPropertyChanged(nameof(TargetDiagnosis));
            }
        }

        /// <summary>
        ///  Gets whether to do collision diagnosis
        /// </summary>
        [DataMember]
        public bool CollisionDiagnosis
        {
            get => mCollisionDiagnosis;
            private set
            {
                if (mCollisionDiagnosis == value)
                    return;
                mCollisionDiagnosis = value;
                OnPropertyChanged(nameof(CollisionDiagnosis));
            }
        }

        /// <summary>
        /// Gets the collision relevant environment
        /// </summary>
        /// <remarks>
        /// only parts (no tasks) can be stored in the collision environment.
        /// The reason is that tasks might reference plans, which again depend on the target solving settings.
        /// This results in a circular dependency which is hard to resolve. 
        /// </remarks>
        [DataMember]
        public List<Part> CollisionEnvironment
        {
            get => mCollisionEnvironment;
            private set
            {
                // List<T> does not override Equals, so this compares references. Assigning a new
                // list with the same parts still counts as a change.
                if (Equals(mCollisionEnvironment, value))
                    return;
                mCollisionEnvironment = value;
                OnPropertyChanged(nameof(CollisionEnvironment));
            }
        }

        /// <summary>
        /// Gets whether to allow configuration changes in the joint coordinate system when computing targets
        /// </summary>
        [DataMember]
        public bool AllowConfigurationChangeInJointSpace
        {
            get => mAllowConfigurationChangeInJointSpace;
            private set
            {
                if (mAllowConfigurationChangeInJointSpace == value)
                    return;
                mAllowConfigurationChangeInJointSpace = value;
                OnPropertyChanged(nameof(AllowConfigurationChangeInJointSpace));
            }
        }

        /// <summary>
        /// Gets whether to allow tool orientation changes when computing targets.
        /// </summary>
        /// <remarks>
        /// This basically allows to solve redundant kinematics.
        /// </remarks>
        [DataMember]
        public bool AllowToolOrientationChange
        {
            get => mAllowToolOrientationChange;
            private set
            {
                if (mAllowToolOrientationChange == value)
                    return;
                mAllowToolOrientationChange = value;
                OnPropertyChanged(nameof(AllowToolOrientationChange));
            }
        }

        /// <summary>
        /// Gets whether to allow configuration changes in the tool coordinate system when computing targets
        /// </summary>
        [DataMember]
        public bool AllowConfigurationChangeInCartesianSpace
        {
            get => mAllowConfigurationChangeInCartesianSpace;
            private set
            {
                if (mAllowConfigurationChangeInCartesianSpace == value)
                    return;
                mAllowConfigurationChangeInCartesianSpace = value;
                OnPropertyChanged(nameof(AllowConfigurationChangeInCartesianSpace));
            }
        }

        /// <summary>
        /// Gets whether to fallback into raw path sampling if the part geometry is primitive.
        /// </summary>
        /// <remarks>
        /// This is used in the sequence solving process. See FindSequence there.
        /// This is also needed for e.g. specifying virtual tool stations, where the geometry is primitive.
        /// However, when keeping excessive amount trajectory datapoints, the calculation power must be handled carefully ...
        /// </remarks>
        [DataMember]
        public bool RawPathSamplingOnPrimitiveGeometry
        {
            get => mRawPathSamplingOnPrimitiveGeometry;
            private set
            {
                if (mRawPathSamplingOnPrimitiveGeometry == value)
                    return;
                mRawPathSamplingOnPrimitiveGeometry = value;
                OnPropertyChanged(nameof(RawPathSamplingOnPrimitiveGeometry));
            }
        }

        /// <summary>
        /// Gets the settings for the target solving resolution 
        /// </summary>
        [DataMember]
        public SamplingSettings TargetSolvingResolution
        {
            get => mTargetSolvingResolution;
            private set
            {
                if (mTargetSolvingResolution == value)
                    return;
                mTargetSolvingResolution = value;
                // IsValid is derived from the resolution, so listeners of IsValid are notified as
                // well.
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(TargetSolvingResolution));
            }
        }

        /// <summary>
        /// Gets whether to apply the kinematic constraints on the path
        /// </summary>
        [DataMember]
        public bool ApplyKinematicConstraintsOnPath { get => mApplyKinematicConstraintsOnPath; 
            private set
            {
                if (mApplyKinematicConstraintsOnPath == value)
                    return;
                mApplyKinematicConstraintsOnPath = value;
                OnPropertyChanged(nameof(ApplyKinematicConstraintsOnPath));
            }
        }

        /// <inheritdoc />
        public override bool IsValid => TargetSolvingResolution.IsValid;

        /// <inheritdoc />
        public override SettingsBase Clone() => new TargetSolvingSettings(this);

        #region EQUALITY MEMBERS

        /// <inheritdoc />
        public bool Equals(TargetSolvingSettings other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Every field compared here must also feed GetHashCode, and the reverse, or equal
            // settings could hash differently.
            return TargetDiagnosis == other.TargetDiagnosis
                && CollisionDiagnosis == other.CollisionDiagnosis
                && Equals(CollisionEnvironment, other.CollisionEnvironment)
                && AllowConfigurationChangeInJointSpace == other.AllowConfigurationChangeInJointSpace
                && AllowToolOrientationChange == other.AllowToolOrientationChange
                && AllowConfigurationChangeInCartesianSpace == other.AllowConfigurationChangeInCartesianSpace
                && RawPathSamplingOnPrimitiveGeometry == other.RawPathSamplingOnPrimitiveGeometry
                && Equals(TargetSolvingResolution, other.TargetSolvingResolution)
                && ApplyKinematicConstraintsOnPath == other.ApplyKinematicConstraintsOnPath;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // For any other type, "as" yields null and the typed Equals returns false.
            return Equals(obj as TargetSolvingSettings);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Multiplying by 397 overflows for most inputs, and unchecked makes it wrap instead of
            // throwing in checked builds. For example, TargetDiagnosis true (hash 1) and
            // CollisionDiagnosis false (hash 0) give 1 * 397 ^ 0 = 397 before the next step.
            unchecked
            {
                int hashCode = TargetDiagnosis.GetHashCode();
                hashCode = (hashCode * 397) ^ CollisionDiagnosis.GetHashCode();
                // The list's hash is reference-based, consistent with the reference comparison in
                // Equals.
                hashCode = (hashCode * 397) ^ (CollisionEnvironment != null ? CollisionEnvironment.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ AllowConfigurationChangeInJointSpace.GetHashCode();
                hashCode = (hashCode * 397) ^ AllowToolOrientationChange.GetHashCode();
                hashCode = (hashCode * 397) ^ AllowConfigurationChangeInCartesianSpace.GetHashCode();
                hashCode = (hashCode * 397) ^ RawPathSamplingOnPrimitiveGeometry.GetHashCode();
                // A null resolution hashes as 0, which keeps the combination defined for settings
                // whose resolution was never set by the constructor.
                hashCode = (hashCode * 397) ^ (TargetSolvingResolution != null ? TargetSolvingResolution.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ ApplyKinematicConstraintsOnPath.GetHashCode();
                return hashCode;
            }
        }

        /// <inheritdoc />
        public static bool operator ==(TargetSolvingSettings left, TargetSolvingSettings right) => Equals(left, right);

        /// <inheritdoc />
        public static bool operator !=(TargetSolvingSettings left, TargetSolvingSettings right) => !Equals(left, right);
        #endregion
    }
}
