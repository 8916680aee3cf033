/*
 * Holds the solver setup for one mechanism: the mechanism's identifier plus optional mechanism,
 * target and solver constraints, and turns them into InverseSolverSettings for a given kinematic
 * graph. Static Create overloads build either a plain settings object or a
 * CompositeKinematicSettings from a primary and a list of secondary settings. Property setters
 * skip unchanged values and raise change notifications. Cloning copies the constraint objects
 * through their Clone methods but assigns the mechanism identifier as is. Equality and hashing
 * cover identity, the mechanism identifier and all three constraint sets, and hand off to the
 * composite type when the other object is composite.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using RENDALOR.Reflection.Attributes;

using RENDALOR.Alerts;
using RENDALOR.Kinematics;
using RENDALOR.Kinematics.Solvers.Inverse;
using RENDALOR.Kinematics.Solvers.Inverse.Constraints;
using RENDALOR.Objects.Mechanisms;

namespace RENDALOR.Motion.Settings.Kinematics
{
    [DataContract]
    public class KinematicSettings : SettingsBase, IEquatable<KinematicSettings>
    {
        /// <summary>
        /// These two strings match the FunctionSet ids on the first two Create overloads below.
        /// </summary>
        private const string KinematicSettingsSet = "{0CEE210D-DC59-419F-9D4F-DBA1F6A29F7B}";
        private const string CompositeKinematicSettingsSet = "{2A64B1FF-2EF3-4FCD-9CAA-5DFE8F815283}";

        [Function("{A5AE2909-D06A-4E76-9292-D5BD2554190C}", "Kinematic Settings", "Kinematics", "", 0, "", false)]
        [FunctionSet("{0CEE210D-DC59-419F-9D4F-DBA1F6A29F7B}", "Kinematic Settings", "Kinematics", "Creates settings for the kinematic solving of a single mechanism.", 0, "", null)]
        [FunctionSuite("d704e930-0fb6-43c3-9e3e-c0372869d4c8", "Kinematic Settings", "Kinematics", "Creates settings for the kinematic solving of mechanisms.", 0, "Kinematic Settings")]
        [FunctionSubcategory("3ae71d0f-8745-41c5-b77e-2b7753cce124")]
        [FunctionCategory("2c1ace9f-a7b3-4e68-8345-72af3bb9df29")]
        public static void Create(
            [Default(null)] string alias,
            Mechanism mechanism,
            [Default(null)]MechanismConstraints mechanismConstraints,
            [Default(null)]TargetConstraints targetConstraints,
            out KinematicSettings settings)
        {
            // Solver constraints stay null on this path, because this overload has no parameter
            // for them.
            settings = new KinematicSettings(alias, mechanism, mechanismConstraints, targetConstraints);
        }

        [FunctionSuite("d704e930-0fb6-43c3-9e3e-c0372869d4c8")]
        [Function("{DC975335-A573-416C-9059-195CDC3FFEA2}", "Kinematic Settings", "Kinematics", "", 0, "", false)]
        [FunctionSet("{2A64B1FF-2EF3-4FCD-9CAA-5DFE8F815283}", "Composite Kinematic Settings", "Kinematics", "Creates settings for the kinematic solving of a compound mechanism.", 1, "", null)]
        public static void Create(
            [Default(null)] string alias,
            KinematicSettings primary,
            List<KinematicSettings> secondary,
            out KinematicSettings settings)
        {
            // Only the list entries are checked here, so an empty list passes through. A null list
            // makes Enumerable.Any throw ArgumentNullException before the alert can be raised.
            if (secondary.Any(ks => ks == null))
            {
                throw new ArgumentInvalidAlert("Composite kinematic settings creation failed", "secondary");
            }
            settings = new CompositeKinematicSettings(alias, primary, secondary);
        }

        /// <summary>
        /// Unlike the two overloads above, this one has no function attributes. It is the only
        /// Create overload that forwards solver constraints.
        /// </summary>
        public static void Create(
            [Default(null)] string alias,
            Mechanism mechanism,
            [Default(null)]MechanismConstraints mechanismConstraints,
            [Default(null)]TargetConstraints targetConstraints,
            [Default(null)]SolverConstraints solverConstraints,
            out KinematicSettings settings)
        {
            settings = new KinematicSettings(alias, mechanism, mechanismConstraints, targetConstraints, solverConstraints);
        }

        /// <summary>
        /// Used by Json deserialization. The DataMember properties then fill in the fields.
        /// </summary>
        [JsonConstructor]
        protected KinematicSettings() { }

        /// <summary>
        /// Only the mechanism's Identity is stored, not the mechanism itself. A null mechanism
        /// leaves the identifier null, so IsValid is false.
        /// </summary>
        public KinematicSettings(string alias, Mechanism mechanism = null, MechanismConstraints mechanismConstraints = null, TargetConstraints targetConstraints = null, SolverConstraints solverConstraints = null) : base(new Identifier(alias))
        {
            _mechanismIdentifier = mechanism?.Identity;
            _mechanismConstraints = mechanismConstraints;
            _targetConstraints = targetConstraints;
            _solverConstraints = solverConstraints;
        }

        protected KinematicSettings(KinematicSettings clonee) : base(clonee, false)
        {
            _mechanismIdentifier = clonee.MechanismIdentifier;
            _mechanismConstraints = (MechanismConstraints)clonee.MechanismConstraints?.Clone();
            _targetConstraints = (TargetConstraints)clonee.TargetConstraints?.Clone();
            _solverConstraints = (SolverConstraints)clonee.SolverConstraints?.Clone();
            // The generated flag is carried over, so a clone of generated settings is still marked
            // as generated.
            _isGenerated = clonee.IsGenerated;
        }

        /// <summary>
        /// Validity depends on the mechanism identifier alone. The constraints may all be null.
        /// </summary>
        public override bool IsValid => MechanismIdentifier != null;
        private bool _isGenerated = false;
        [DataMember]
        public bool IsGenerated
        {
            get => _isGenerated;
            internal set
            {
                // Returning early on an unchanged value avoids raising notifications when nothing
                // changed.
                if (_isGenerated == value) return;
                _isGenerated = value;
                OnPropertyChanged(nameof(IsGenerated));
            }
        }

        private Identifier _mechanismIdentifier;
        [DataMember]
        public Identifier MechanismIdentifier
        {
            get => _mechanismIdentifier;
            internal set
            {
                if (_mechanismIdentifier == value) return;
                _mechanismIdentifier = value;
                // IsValid is derived from the identifier, so listeners are told it may have
                // changed too.
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(MechanismIdentifier));
            }
        }

        /// <summary>
        /// This private property has a setter and no getter. Its only job is to let a Mechanism
        /// value supplied during deserialization set MechanismIdentifier from its Identity.
        /// </summary>
        [DataMember]
        Mechanism Mechanism
        {
            set => MechanismIdentifier = value?.Identity;
        }

        private MechanismConstraints _mechanismConstraints;
        [DataMember]
        public MechanismConstraints MechanismConstraints
        {
            get => _mechanismConstraints;
            protected set
            {
                if (_mechanismConstraints == value) return;
                _mechanismConstraints = value;
                OnPropertyChanged(nameof(MechanismConstraints));
            }
        }

        private TargetConstraints _targetConstraints;
        [DataMember]
        public TargetConstraints TargetConstraints
        {
            get => _targetConstraints;
            protected set
            {
                if (_targetConstraints == value) return;
                _targetConstraints = value;
                OnPropertyChanged(nameof(TargetConstraints));
            }
        }

        private SolverConstraints _solverConstraints;
        [DataMember]
        public SolverConstraints SolverConstraints
        {
            get => _solverConstraints;
            protected set
            {
                if (_solverConstraints == value) return;
                _solverConstraints = value;
                OnPropertyChanged(nameof(SolverConstraints));
            }
        }

        /// <inheritdoc />
        public override SettingsBase Clone()
        {
            return new KinematicSettings(this);
        }

        /// <summary>
        /// The graph is narrowed to the mechanical group for this mechanism's identifier, and the
        /// joint target is left null. The skip flags null out only the mechanism or target
        /// constraints; solver constraints are always passed on. A null graph returns null instead
        /// of settings.
        /// </summary>
        public virtual InverseSolverSettings ToInverseSolverSettings(KinematicGraph kinematicGraph, bool skipMechanismConstraints = false, bool skipTargetConstraints = false)
        {
            if (kinematicGraph != null)
            {
                return new InverseSolverSettings(
                   kinematicGraph: kinematicGraph.ExtractMechanicalGroupFor(MechanismIdentifier),
                   jointTarget: null,
                   mechanismConstraints: skipMechanismConstraints ? null : MechanismConstraints,
                   targetConstraints: skipTargetConstraints ? null : TargetConstraints,
                   solverConstraints: SolverConstraints
                );
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// If other is not composite, the cast gives null and the comparison falls to
        /// EqualsWithoutTypeCheck. If other is composite, the composite's Equals decides, and it
        /// receives this cast to CompositeKinematicSettings, which is null when this is a plain
        /// instance.
        /// </summary>
        public bool Equals(KinematicSettings other) => (other as CompositeKinematicSettings)?.Equals(this as CompositeKinematicSettings) ?? EqualsWithoutTypeCheck(other);
        protected bool EqualsWithoutTypeCheck(KinematicSettings other)
        {
            // The == operator here goes through object.Equals, which checks for null first, so
            // this does not recurse.
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // The static Equals calls treat two null constraint sets as equal.
            return Identity.Equals(other.Identity)
                && Equals(MechanismIdentifier, other.MechanismIdentifier)
                && Equals(MechanismConstraints, other.MechanismConstraints)
                && Equals(TargetConstraints, other.TargetConstraints)
                && Equals(SolverConstraints, other.SolverConstraints);
        }

        /// <inheritdoc />
        public override bool Equals(object obj) => Equals(obj as KinematicSettings);

        /// <summary>
        /// Only the mechanism GUID feeds this hash, and missing identifiers give 0. The method is
        /// virtual, so derived types can combine several mechanisms.
        /// </summary>
        public virtual long GetMechanismCombinationHashCode()
        {
            return MechanismIdentifier?.GUID.GetHashCode() ?? 0;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Unchecked lets the multiplications wrap on overflow instead of throwing. With base
            // hash h and all four members null, the result is h multiplied by 397 four times,
            // wrapped to 32 bits.
            unchecked
            {
                var hashCode = base.GetHashCode();
                hashCode = (hashCode * 397) ^ (MechanismIdentifier != null ? MechanismIdentifier.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (MechanismConstraints != null ? MechanismConstraints.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (TargetConstraints != null ? TargetConstraints.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (SolverConstraints != null ? SolverConstraints.GetHashCode() : 0);
                return hashCode;
            }
        }

        /// <summary>
        /// object.Equals(left, right) returns true for the same reference and false when only one
        /// side is null. Otherwise it calls the overridden Equals.
        /// </summary>
        public static bool operator ==(KinematicSettings left, KinematicSettings right) => Equals(left, right);
        public static bool operator !=(KinematicSettings left, KinematicSettings right) => !Equals(left, right);
    }
}
