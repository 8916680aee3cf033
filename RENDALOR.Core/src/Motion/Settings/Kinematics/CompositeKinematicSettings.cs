/*
 * Groups a primary KinematicSettings with a list of secondary ones and a solving strategy.
 * Conversion to inverse-solver settings converts every part against the same graph with the same
 * skip flags. The mechanism comes from MechanismIdentifier when it is set, otherwise from the
 * group that contains the primary's graph. Cloning copies each child, and equality and hashing
 * cover the strategy, the primary and the secondaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Kinematics;
using RENDALOR.Kinematics.Solvers.Inverse;
using RENDALOR.Kinematics.SolverManagers;
using RENDALOR.Helpers;
using Newtonsoft.Json;

namespace RENDALOR.Motion.Settings.Kinematics
{
    [DataContract]
    public class CompositeKinematicSettings : KinematicSettings, IEquatable<CompositeKinematicSettings>
    {
        private KinematicSettings _primaryConstraints;
        private List<KinematicSettings> _secondariesConstraints;

        [DataMember]
        public MechanismGroupSolvingStrategy SolvingStrategy;

        [DataMember]
        public KinematicSettings PrimaryConstraints
        {
            get => this._primaryConstraints;
            private set
            {
                // Uses the == operator of the static KinematicSettings type, so change
                // notification fires only when that comparison reports a difference.
                if (this._primaryConstraints == value) return;
                this._primaryConstraints = value;
                this.OnPropertyChanged();
            }
        }

        [DataMember]
        public List<KinematicSettings> SecondariesConstraints
        {
            get => _secondariesConstraints;
            private set
            {
                // List<T> does not override Equals, so this is a reference check: assigning a
                // different list with the same contents still raises notification.
                if (Equals(this._secondariesConstraints, value)) return;
                this._secondariesConstraints = value;
                this.OnPropertyChanged();
            }
        }

        [JsonConstructor]
        private CompositeKinematicSettings() { }

        /// <summary>
        /// Passes null for the four remaining base arguments and leaves SolvingStrategy at its enum
        /// default. The given list is stored as the same instance.
        /// </summary>
        public CompositeKinematicSettings(String alias, KinematicSettings primaryConstraints, List<KinematicSettings> secondariesConstraints) : base(alias, null, null, null, null)
        {
            this._primaryConstraints = primaryConstraints;
            this._secondariesConstraints = secondariesConstraints;
        }

        protected CompositeKinematicSettings(CompositeKinematicSettings clonee) : base(clonee)
        {
            // Clones the primary and each secondary separately. A null primary, a null list or a
            // null entry stays null in the copy.
            this._primaryConstraints = (KinematicSettings)clonee.PrimaryConstraints?.Clone();
            this._secondariesConstraints = clonee.SecondariesConstraints?.Select(sC => (KinematicSettings)sC?.Clone()).ToList();
            this.SolvingStrategy = clonee.SolvingStrategy;
        }

        public override InverseSolverSettings ToInverseSolverSettings(KinematicGraph kinematicGraph, bool skipMechanismConstraints = false,
            bool skipTargetConstraints = false)
        {
            // Returns null when the graph or either part is missing. An empty secondaries list is
            // accepted and yields an empty secondaries result.
            if (kinematicGraph == null || this.PrimaryConstraints == null || this.SecondariesConstraints == null) return null;

            var primary = this.PrimaryConstraints.ToInverseSolverSettings(kinematicGraph, skipMechanismConstraints, skipTargetConstraints);
            var secondaries = this.SecondariesConstraints.Select(sC => sC.ToInverseSolverSettings(kinematicGraph, skipMechanismConstraints, skipTargetConstraints)).ToList();

            KinematicGraph mechanism;
            // An explicit identifier takes precedence. Otherwise the mechanism is looked up
            // through the graph identity of the primary's converted settings.
            if (this.MechanismIdentifier != null)
                mechanism = kinematicGraph.ExtractMechanicalGroupFor(this.MechanismIdentifier);
            else
                kinematicGraph.ExtractMechanicalGroupFor(primary.KinematicGraph.Identity, out mechanism);

            return new CompositeInverseSolverSettings(mechanism, this.SolvingStrategy, primary, secondaries);
        }

        public override SettingsBase Clone()
        {
            return new CompositeKinematicSettings(this);
        }

        public bool Equals(CompositeKinematicSettings other)
        {
            // The static Equals calls handle null members before delegating to the members' own
            // Equals.
            return this.EqualsWithoutTypeCheck(other)
                && Equals(this.SolvingStrategy, other.SolvingStrategy)
                && Equals(this.PrimaryConstraints, other.PrimaryConstraints)
                && (this.SecondariesConstraints == null ? other.SecondariesConstraints == null : this.SecondariesConstraints.ContentEquals<KinematicSettings>(other.SecondariesConstraints));
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as CompositeKinematicSettings);
        }

        public override long GetMechanismCombinationHashCode()
        {
            // Multiplying only the primary by 397 keeps it distinct from the secondaries, which
            // are summed without regard to order. For example, a primary of 2 with secondaries 5
            // and 7 gives 794 + 12 = 806.
            long mainHash = PrimaryConstraints.GetMechanismCombinationHashCode() * 397;
            foreach (var constraintSetting in SecondariesConstraints)
            {
                mainHash += constraintSetting.GetMechanismCombinationHashCode();
            }

            return mainHash;
        }

        public override int GetHashCode()
        {
            // Overflow from the repeated multiplications wraps instead of throwing.
            unchecked
            {
                var hashCode = base.GetHashCode();
                hashCode = (hashCode * 397) ^ SolvingStrategy.GetHashCode();
                hashCode = (hashCode * 397) ^ (PrimaryConstraints != null ? PrimaryConstraints.GetHashCode() : 0);
                // Summing the element hashes makes the result independent of list order, and null
                // entries add 0.
                hashCode = (hashCode * 397) ^ (SecondariesConstraints != null ? SecondariesConstraints.Aggregate(0, (acc, sC) => acc + (sC != null ? sC.GetHashCode() : 0)) : 0);
                return hashCode;
            }
        }

        public static bool operator ==(CompositeKinematicSettings left, CompositeKinematicSettings right)
        {
            // The static object.Equals returns early for identical references or a null side.
            // Otherwise it calls the overridden Equals, so these operators do not call themselves.
            return Equals(left, right);
        }

        public static bool operator !=(CompositeKinematicSettings left, CompositeKinematicSettings right)
        {
            return !Equals(left, right);
        }
    }
}
