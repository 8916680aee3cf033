/*
 * Holds four motion-sampling tolerances (position, orientation, prismatic joint and revolute
 * joint), built either from a SolvingFidelity preset or from individual values that fall back to
 * DefaultSettings. Both static Create methods build a fresh instance, compare it by value with a
 * cached one passed by reference, and hand back the cached object when all four tolerances match,
 * so callers keep one reference while inputs are unchanged. Setters notify only on real changes,
 * and equality, hashing and the operators all compare the four tolerances by value.
 */
using System;
using System.Runtime.Serialization;
using RENDALOR.Motion.Planning;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Runtime;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using Newtonsoft.Json;

namespace RENDALOR.Motion.Discretization
{
    [DataContract]
    public class SamplingSettings : SettingsBase, IEquatable<SamplingSettings>
    {
        private const string SolvingSettingsComponent = "{78BE7884-B0D5-4E2F-88B9-BD747D25411C}";
        private Metre _positionTolerance;
        private rad _orientationTolerance;
        private Metre _prismaticJointTolerance;
        private rad _revoluteJointTolerance;
        /// <summary>
        /// When the cached instance equals the new one by value, the cached object is returned and
        /// kept; otherwise the new object replaces it in the cache.
        /// </summary>
        public static void Create([Hidden][Cached(true)] ref SamplingSettings instance, [Default(SolvingFidelity.Medium)] SolvingFidelity resolution, out SamplingSettings settings)
        {
            settings = new SamplingSettings(resolution);
            if (instance != null && Equals(instance, settings)) settings = instance;
            instance = settings;
        }
        public static void Create([Hidden][Cached(true)] ref SamplingSettings instance, [Default] Length positionTolerance, [Default] Angle orientationTolerance,[Default] Length prismaticJointTolerance,[Default] Angle revoluteJointTolerance, out SamplingSettings settings)
        {
            // A null Length or Angle yields null through ?. so the constructor substitutes the
            // default for that tolerance; the same caching rule as the preset overload then
            // applies.
            settings = new SamplingSettings(positionTolerance?.Value, orientationTolerance?.Value, prismaticJointTolerance?.Value, revoluteJointTolerance?.Value);
            if (instance != null && Equals(instance, settings)) settings = instance;
            instance = settings;
        }

        /// <summary>
        /// Reports true for every instance; no tolerance is range-checked.
        /// </summary>
        public override bool IsValid { get; } = true;

        public SamplingSettings(SolvingFidelity fidelity)
        {
            // Finer presets tighten the tolerances; for example, Medium gives 0.02 m position and
            // 0.0087 rad revolute against Coarse's 0.1 m and 0.087 rad. UltraFine keeps Fine's
            // joint tolerances and tightens only position and orientation. An enum value outside
            // these four cases matches no branch and leaves all four fields at their default
            // values, because this constructor does not consult DefaultSettings.
            switch (fidelity)
            {
                case SolvingFidelity.Coarse:
                    _positionTolerance = (Metre)0.1;
                    _orientationTolerance = (rad)0.17;
                    _prismaticJointTolerance = (Metre)0.05;
                    _revoluteJointTolerance = (rad)0.087;
                    break;
                case SolvingFidelity.Medium:
                    _positionTolerance = (Metre)0.02;
                    _orientationTolerance = (rad)0.017;
                    _prismaticJointTolerance = (Metre)0.005;
                    _revoluteJointTolerance = (rad)0.0087;
                    break;
                case SolvingFidelity.Fine:
                    _positionTolerance = (Metre)0.005;
                    _orientationTolerance = (rad)0.0087;
                    _prismaticJointTolerance = (Metre)0.001;
                    _revoluteJointTolerance = (rad)0.0017;
                    break;
                case SolvingFidelity.UltraFine:
                    _positionTolerance = (Metre)0.001;
                    _orientationTolerance = (rad)0.0017;
                    _prismaticJointTolerance = (Metre)0.001;
                    _revoluteJointTolerance = (rad)0.0017;
                    break;
            }
        }

        [JsonConstructor]
        public SamplingSettings(Metre? positionTolerance = default, rad? orientationTolerance = default, Metre? prismaticJointTolerance = default, rad? revoluteJointTolerance = default)
        {
            // Each argument left null takes the matching tolerance from the settings
            // DefaultSettings returns, so JSON missing a property still gets a value.
            var c = DefaultSettings.Get<SamplingSettings>(false);
            _positionTolerance = positionTolerance ?? c.PositionTolerance;
            _orientationTolerance = orientationTolerance ?? c.OrientationTolerance;
            _prismaticJointTolerance = prismaticJointTolerance ?? c.PrismaticJointTolerance;
            _revoluteJointTolerance = revoluteJointTolerance ?? c.RevoluteJointTolerance;
        }

        /// <summary>
        /// Copies each tolerance through its own Clone call; Clone() below relies on this
        /// constructor.
        /// </summary>
        protected SamplingSettings(SamplingSettings clonee) : base(clonee,false)
        {
            _positionTolerance = clonee.PositionTolerance.Clone();
            _orientationTolerance = clonee.OrientationTolerance.Clone();
            _prismaticJointTolerance = clonee.PrismaticJointTolerance.Clone();
            _revoluteJointTolerance = clonee.RevoluteJointTolerance.Clone();
        }

        [DataMember]
        public Metre PositionTolerance
        {
            get => _positionTolerance;
            set
            {
                // Returning early on an equal value keeps OnPropertyChanged from firing when
                // nothing changed; the other three setters follow the same pattern.
                if (_positionTolerance == value) return;
                _positionTolerance = value;
                OnPropertyChanged(nameof(PositionTolerance));
            }
        }
        [DataMember]
        public rad OrientationTolerance
        {
            get => _orientationTolerance;
            set
            {
                if (_orientationTolerance == value) return;
                _orientationTolerance = value;
                OnPropertyChanged(nameof(OrientationTolerance));
            }
        }
        [DataMember]
        public Metre PrismaticJointTolerance
        {
            get => _prismaticJointTolerance;
            set
            {
                if (_prismaticJointTolerance == value) return;
                _prismaticJointTolerance = value;
                OnPropertyChanged(nameof(PrismaticJointTolerance));
            }
        }
        [DataMember]
        public rad RevoluteJointTolerance
        {
            get => _revoluteJointTolerance;
            set
            {
                if (_revoluteJointTolerance == value) return;
                _revoluteJointTolerance = value;
                OnPropertyChanged(nameof(RevoluteJointTolerance));
            }
        }

        public override SettingsBase Clone()
        {
            return new SamplingSettings(this);
        }

        public bool Equals(SamplingSettings other)
        {
            // Null gives false and the same reference gives true without comparing fields;
            // otherwise all four tolerances must match.
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return PositionTolerance.Equals(other.PositionTolerance)
                   && OrientationTolerance.Equals(other.OrientationTolerance)
                   && PrismaticJointTolerance.Equals(other.PrismaticJointTolerance)
                   && RevoluteJointTolerance.Equals(other.RevoluteJointTolerance);
        }
        public override bool Equals(object obj)
        {
            // An object of another type becomes null through as, which the typed overload rejects.
            return Equals(obj as SamplingSettings);
        }

        public override int GetHashCode()
        {
            // Combines the same four tolerances Equals compares, so equal settings hash equally;
            // unchecked lets the multiplication by 397 wrap on overflow instead of throwing.
            unchecked
            {
                int hashCode = PositionTolerance.GetHashCode();
                hashCode = (hashCode * 397) ^ OrientationTolerance.GetHashCode();
                hashCode = (hashCode * 397) ^ PrismaticJointTolerance.GetHashCode();
                hashCode = (hashCode * 397) ^ RevoluteJointTolerance.GetHashCode();
                return hashCode;
            }
        }

        public static bool operator ==(SamplingSettings left, SamplingSettings right)
        {
            // Static object.Equals returns true when both sides are null, false when only one is,
            // and otherwise defers to the overridden Equals.
            return Equals(left, right);
        }

        public static bool operator !=(SamplingSettings left, SamplingSettings right)
        {
            return !Equals(left, right);
        }
    }
}
