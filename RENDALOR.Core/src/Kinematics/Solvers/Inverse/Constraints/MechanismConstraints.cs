/*
 * Wraps an optional JointConstraints into the settings object that an inverse solver receives, and
 * exposes the wrapped lock flags and ranges directly. The static Create method is the registered
 * entry point: it builds the joint limits from per-joint lists and names both objects with the
 * same alias. Cloning copies the wrapped object through its own Clone. When nothing is wrapped,
 * the instance reports itself as valid and default, and the pass-through arrays are null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Numerics;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Kinematics.Solvers.Inverse.Constraints
{
    /// <summary>
    /// Defines constraints to be enforced on motion output from an inverse solver instance.
    /// </summary>
    [DataContract]
    public class MechanismConstraints : SettingsBase, IEquatable<MechanismConstraints>
    {
        [FunctionCategory("2c1ace9f-a7b3-4e68-8345-72af3bb9df29")]
        [FunctionSubcategory("3ae71d0f-8745-41c5-b77e-2b7753cce124")]
        [FunctionSet("6e9ad6a8-24a2-4375-88dd-b66f707230fb", "Mechanism Constraints", "Constraints", "Constrains the joints of a mechanism.", 2)]
        [Function("{05A4A410-5661-4528-BF3F-7A3D0F8BF7A9}", "Mechanism Constraints", "Constraints")]
        [FunctionSuite("{8121981E-84E2-41DF-8907-5CA59CBABBE6}", "Constraints", "Constraints", "Constrains the behavior of a mechanism.", -1, "Constraints")]
        public static void Create([Default(null)]
        string alias, Mechanism mechanism,
            [Default(null), Signature("Enabled Joints")]
            List<bool> active,
            [Default(null), Signature("Minimum Position")]
            List<double> min,
            [Default(null), Signature("Maximum Position")]
            List<double> max,
        out MechanismConstraints constraints)
        {
            // Runs the mechanism-based constructor and then ConstrainJoints, so its argument
            // checks and exceptions apply here.
            var constraint = new JointConstraints(mechanism, active, min, max)
                {Identity = new Identifier(alias)};
            constraints = new MechanismConstraints(alias, constraint);
        }

        private JointConstraints _jointConstraints;

        public MechanismConstraints(string alias = null, JointConstraints jointConstraints = null) : base(alias)
        {
            // Without joint constraints the field stays null. IsValid and IsDefault then report
            // true, and JointClamp and JointRange return null.
            if (jointConstraints == null)
                return;
            this._jointConstraints = jointConstraints;
        }

        protected MechanismConstraints(MechanismConstraints clonee) : base(clonee, false)
        {
            if (clonee.JointConstraints != null)
                this._jointConstraints = (JointConstraints) clonee.JointConstraints.Clone();
        }
        
        [DataMember]
        public JointConstraints JointConstraints {
            get { return this._jointConstraints; }
            set {
                // Uses JointConstraints' overloaded ==, which compares values, so an equal but
                // distinct instance is not stored and raises no notifications.
                if (this._jointConstraints == value)
                    return;

                this._jointConstraints = value;
                this.OnPropertyChanged("JointConstraints");
                // JointClamp, JointRange, IsValid and IsDefault all read through the field, so
                // each dependent property is announced as well.
                this.OnPropertyChanged("JointClamp");
                this.OnPropertyChanged("JointRange");
                this.OnPropertyChanged("IsValid");
                this.OnPropertyChanged("IsDefault");
            }
        }

        public bool[] JointClamp {
            // Returns the wrapped object's live array, so element writes through it change the
            // wrapped constraints.
            get { return this._jointConstraints?.Clamp; }
        }
        
        public IInterval[] JointRange {
            get { return this._jointConstraints?.Range; }
        }

        public override bool IsValid {
            get { return this._jointConstraints?.IsValid ?? true; }
        }

        public bool IsDefault {
            get { return this._jointConstraints?.IsDefault ?? true; }
        }
        
        public override SettingsBase Clone()
        {
            return new MechanismConstraints(this);
        }

        public bool Equals(MechanismConstraints other)
        {
            if (ReferenceEquals(this, other))
                return true;
            if (other == null)
                return false;
            if (!this.Identity.Equals(other.Identity))
                return false;
            // Static object.Equals treats two nulls as equal and otherwise calls
            // JointConstraints.Equals.
            if (!Equals(this._jointConstraints, other._jointConstraints))
                return false;
            // These arrays come from the wrapped objects that were just compared, so this check
            // adds a plain element comparison.
            if (!ArrayEquals(JointClamp, other.JointClamp))
                return false;
            return ArrayEquals(JointRange, other.JointRange);
        }

        private static bool ArrayEquals<T>(T[] left, T[] right)
        {
            if (ReferenceEquals(left, right))
                return true;
            if (left == null || right == null)
                return false;
            // Compares elements with their default equality; two nulls count as equal, while one
            // null and one array do not.
            return left.SequenceEqual(right);
        }

        private static int ArrayHash<T>(T[] array)
        {
            if (array == null)
                return 0;
            unchecked {
                // The usual 17/31 combination; null elements add 0, and arithmetic wraps because
                // of unchecked.
                var hash = 17;
                foreach (var item in array)
                    hash = hash*31 + (item != null ? item.GetHashCode() : 0);
                return hash;
            }
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MechanismConstraints);
        }

        public override int GetHashCode()
        {
            unchecked {
                var hashCode = Identity.GetHashCode();
                // Follows the same order as Equals, so equal instances produce equal hashes.
                hashCode = (hashCode*397) ^ (this._jointConstraints != null ? this._jointConstraints.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ ArrayHash(JointClamp);
                hashCode = (hashCode*397) ^ ArrayHash(JointRange);
                return hashCode;
            }
        }
		
        public static bool operator ==(MechanismConstraints left, MechanismConstraints right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(MechanismConstraints left, MechanismConstraints right)
        {
            return !Equals(left, right);
        }
    }
}
