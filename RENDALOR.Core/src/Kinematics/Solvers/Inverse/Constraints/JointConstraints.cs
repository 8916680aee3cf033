/*
 * Holds per-joint motion limits for a mechanism's active joints in three parallel arrays, indexed
 * by active-joint position: the mechanism's own limits (DefaultRange), the limits in force (Range)
 * and a lock flag per joint (Clamp). The mechanism constructor fills both range arrays from each
 * joint's position range and clears every lock. ConstrainJoints and ConstrainJoint then overwrite
 * entries in place. IsDefault reports whether those edits left the mechanism's limits unchanged.
 * Equality and hashing cover the identity and the contents of all three arrays.
 */
using RENDALOR.Helpers;
using RENDALOR.Numerics;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Alerts;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using RENDALOR.Units;
using Angle = RENDALOR.Units.Angle;
using Length = RENDALOR.Units.Length;

namespace RENDALOR.Kinematics.Solvers.Inverse.Constraints
{
    [DataContract]
	public class JointConstraints : SettingsBase, IEquatable<JointConstraints>
	{
		private IInterval[] _defaultRange;
		private bool[] _clamp;
		private IInterval[] _range;

		[DataMember]
		public IInterval[] DefaultRange {
			get { return _defaultRange; }
			private set {
				// Arrays do not override Equals, so this is a reference test: a new array with the
				// same contents still raises the notifications.
				if (!Equals(_defaultRange, value))
				{
					_defaultRange = value;
					OnPropertyChanged("IsValid");
					OnPropertyChanged("IsDefault");
					OnPropertyChanged("DefaultRange");
				}
			}
		}

		[DataMember]
		public bool[] Clamp {
			get { return _clamp; }
			private set {
				if (!Equals(_clamp, value))
				{
					_clamp = value;
					OnPropertyChanged("IsValid");
					OnPropertyChanged("IsDefault");
				    OnPropertyChanged("Clamp");
				}
			}
		}
		
		[DataMember]
		public IInterval[] Range {
			get { return _range; }
			private set {
				if (!Equals(_range, value))
				{
					_range = value;
				    OnPropertyChanged("IsValid");
				    OnPropertyChanged("IsDefault");
				    OnPropertyChanged("Range");
                }
			}
		}

        /// <summary>
        /// Passed to ContentEquals as the element comparison for the interval arrays.
        /// </summary>
        private static readonly Func<IInterval, IInterval, bool> IntervalRangeEquality = (a, b) => a.Equals(b);
        private static readonly Func<bool, bool, bool> IntervalClampEquality = (a, b) => a.Equals(b);

		public override bool IsValid {
			get {
				// A null array fails through the lifted comparison (null > 0 is false), as does an
				// empty one.
				return this.DefaultRange?.Length > 0 &&
				       this.Range?.Length > 0 &&
				       this.Clamp?.Length > 0;
			}
		}

		public bool IsDefault {
			get {
				// True when the limits in force still match the mechanism's own limits and no
				// joint is locked.
				return IsValid &&
				       DefaultRange.ContentEquals(Range, IntervalRangeEquality) &&
				       Clamp.All(jc => !jc);
			}
		}

		/// <summary>
		/// Stores the arrays as given, with no length or null checks, for deserialisation and
		/// subclasses.
		/// </summary>
		[JsonConstructor]
		protected JointConstraints(string alias = null, IInterval[] defaultRange = null, bool[] clamp = null, IInterval[] range = null)
            : base(alias)
		{
			this._defaultRange = defaultRange;
			this._clamp = clamp;
			this._range = range;
		}

		public JointConstraints(Mechanism mechanism)
		{
			// All three arrays get the same length, one slot per active joint, which the
			// index-based methods rely on.
			this._defaultRange = new IInterval[mechanism.ActiveJoints.Count];
			this._range = new IInterval[mechanism.ActiveJoints.Count];
			this._clamp = new bool[mechanism.ActiveJoints.Count];
			for (var i = 0; i < mechanism.ActiveJoints.Count; i++)
			{
				var j = mechanism.ActiveJoints[i];
				// Non-revolute joints get a length interval in metres and revolute joints an angle
				// interval in radians, both from the joint's position range.
				this.DefaultRange[i] = j.Type != JointType.Revolute ? (IInterval)new UnitizedInterval<Length.m>((Length.m)j.Position.Range.Min, (Length.m)j.Position.Range.Max) : new UnitizedInterval<Angle.rad>((Angle.rad)j.Position.Range.Min, (Angle.rad)j.Position.Range.Max);
                // A separate interval instance from the one in DefaultRange, with the same bounds.
                this.Range[i] = j.Type != JointType.Revolute ? (IInterval)new UnitizedInterval<Length.m>((Length.m)j.Position.Range.Min, (Length.m)j.Position.Range.Max) : new UnitizedInterval<Angle.rad>((Angle.rad)j.Position.Range.Min, (Angle.rad)j.Position.Range.Max);
                this.Clamp[i] = false;
			}
		}

		public JointConstraints(Mechanism mechanism, List<bool> active, List<double> min, List<double> max)
			          : this(mechanism)
		{
			this.ConstrainJoints(mechanism, active, min, max);
		}
        
		/// <summary>
		/// The arrays are new, so ConstrainJoint on the copy leaves the source's arrays alone, but
		/// the interval objects themselves are shared references.
		/// </summary>
		public JointConstraints(JointConstraints clonee) : 
			base(clonee, false)
		{
			this._defaultRange = new IInterval[clonee.DefaultRange.Length];
			this._range = new IInterval[clonee.Range.Length];
			this._clamp = new bool[clonee.Clamp.Length];
            for (var i = 0; i < this.DefaultRange.Length; i++)
				this.DefaultRange[i] = clonee.DefaultRange[i];
			for (var i = 0; i < this.Range.Length; i++)
				this.Range[i] = clonee.Range[i];
			for (var i = 0; i < this.Clamp.Length; i++)
				this.Clamp[i] = clonee.Clamp[i];
		}
		
		public override SettingsBase Clone()
		{
			return new JointConstraints(this);
        }
		
		/// <summary>
		/// Writes in place and returns this so calls can be chained; no property-changed
		/// notification fires. Only the upper bound is checked here, so a negative index fails at
		/// the array access instead.
		/// </summary>
		public JointConstraints ConstrainJoint(int jointIndex, bool @lock, IInterval range)
		{
			if (jointIndex >= this.Range.Length)
				throw new Alerts.ArgumentInvalidAlert("Joint Constraint Application Failed", "joint index");
			this.Range[jointIndex] = range;
			this.Clamp[jointIndex] = @lock;
			return this;
		}
		
		public void ConstrainJoints(Mechanism mechanism, List<bool> active, List<double> min, List<double> max)
		{
			if (active == null)
				throw new Alerts.ArgumentInvalidAlert("Joint Constraints Creation Failed", "active joints");
			// A missing bound list keeps the mechanism's own limits.
			min ??= this.DefaultRange.Select(r => r.Min.Value).ToList();
			max ??= this.DefaultRange.Select(r => r.Max.Value).ToList();
			min = min == null ? max.GetSimilarLength(min) : max.GetSimilarLength(min);
			max = max == null ? min.GetSimilarLength(max) : min.GetSimilarLength(max);
			// Throws when the enable list does not have one entry per degree of freedom, or when
			// min and max differ in length.
			if (active.Count != mechanism.DegreesOfFreedom || min.Count != max.Count || min.Count > max.Count)
				throw new Alerts.ArgumentViolationAlert("Joint Constraint Application Failed");
			for (var i = 0; i < mechanism.ActiveJoints.Count; i++)
			{
				var j = mechanism.ActiveJoints[i];
				// The same unit choice as the constructor: metres for non-revolute joints, radians
				// for revolute ones.
				var newRange = j.Type != JointType.Revolute
					? new UnitizedInterval<Length.m>((Length.m) min[i], (Length.m) max[i])
					: (IInterval)new UnitizedInterval<Angle.rad>((Angle.rad) min[i], (Angle.rad)max[i]);
				// A disabled joint is locked. For example, active [true, false] gives Clamp
				// [false, true].
				this.ConstrainJoint(i, active != null ? !active[i] : newRange.Length.Equals(0.0), newRange);
			}
		}

		public bool Equals(JointConstraints other)
		{
			if (ReferenceEquals(this, other))
				return true;
			if (other == null)
				return false;
			// Instances with different identities are never equal, even if their limits match.
			if (!base.Identity.Equals(other.Identity))
				return false;
			// A null array on this side matches only a null array on the other.
			if (!(DefaultRange?.ContentEquals(other.DefaultRange, IntervalRangeEquality) ?? other.DefaultRange == null))
				return false;
			if (!(Range?.ContentEquals(other.Range, IntervalRangeEquality) ?? other.Range == null))
				return false;
			if (!(Clamp?.ContentEquals(other.Clamp, IntervalClampEquality) ?? other.Clamp == null))
				return false;
			return true;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as JointConstraints);
		}

		public override int GetHashCode()
		{
			unchecked {
				var hashCode = Identity.GetHashCode();
				// Folds each array into one value with the 397 multiplier, using 0 for null
				// elements and for a null array, so equal instances give equal hashes.
				hashCode = (hashCode*397) ^ (DefaultRange != null ? DefaultRange.Aggregate(0, (h, r) => unchecked(h*397 ^ (r != null ? r.GetHashCode() : 0))) : 0);
				hashCode = (hashCode*397) ^ (Range != null ? Range.Aggregate(0, (h, r) => unchecked(h*397 ^ (r != null ? r.GetHashCode() : 0))) : 0);
				hashCode = (hashCode*397) ^ (Clamp != null ? Clamp.Aggregate(0, (h, c) => unchecked(h*397 ^ c.GetHashCode())) : 0);
				return hashCode;
			}
		}
		
		public static bool operator ==(JointConstraints left, JointConstraints right)
		{
			// object.Equals handles nulls first (two nulls are equal) and then calls the
			// overridden Equals.
			return Equals(left, right);
		}

		public static bool operator !=(JointConstraints left, JointConstraints right)
		{
			return !Equals(left, right);
		}
	}
}
