using System;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Units;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using Newtonsoft.Json;

namespace RENDALOR.Kinematics.Solvers.Inverse.Constraints
{
	/// <summary>
	/// Tolerances and limits of the iterative inverse kinematics solver: when a pose counts as
	/// reached, when the iteration stops, and how close to a singularity or a joint limit it may go.
	/// </summary>
	[DataContract]
	public class SolverConstraints : SettingsBase, IEquatable<SolverConstraints>
	{
		[JsonConstructor]
		public SolverConstraints()
		{
		}

		public SolverConstraints(string alias) : base(alias)
		{
		}

		protected SolverConstraints(SolverConstraints clonee) : base(clonee, false)
		{
			PositionTolerance = clonee.PositionTolerance;
			OrientationTolerance = clonee.OrientationTolerance;
			MeanErrorTolerance = clonee.MeanErrorTolerance;
			MaxErrorDelta = clonee.MaxErrorDelta;
			SingularityDetectionTolerance = clonee.SingularityDetectionTolerance;
			SingularityAvoidanceTolerance = clonee.SingularityAvoidanceTolerance;
			MaximumAllowedIterations = clonee.MaximumAllowedIterations;
			UseMaximumAllowedTime = clonee.UseMaximumAllowedTime;
			MaxAngleRange = clonee.MaxAngleRange;
			MaxAngleDelta = clonee.MaxAngleDelta;
			RevoluteJointRangeLimitDetectionThreshold = clonee.RevoluteJointRangeLimitDetectionThreshold;
			PrismaticJointRangeLimitDetectionThreshold = clonee.PrismaticJointRangeLimitDetectionThreshold;
			JointRangeLimitDetectionThreshold = (IUnitizedValue[])clonee.JointRangeLimitDetectionThreshold?.Clone();
		}

		/// <summary>
		/// Largest error of each position component for the target to count as reached.
		/// </summary>
		[DataMember]
		public double PositionTolerance { get; set; } = 1e-6;

		/// <summary>
		/// Largest error of each quaternion component for the target to count as reached.
		/// </summary>
		[DataMember]
		public double OrientationTolerance { get; set; } = 1e-6;

		/// <summary>
		/// Below this mean error change between iterations the solution counts as stagnating.
		/// </summary>
		[DataMember]
		public double MeanErrorTolerance { get; set; } = 1e-8;

		/// <summary>
		/// Joint change between iterations above which the solution counts as oscillating.
		/// </summary>
		[DataMember]
		public double MaxErrorDelta { get; set; } = 1e-3;

		/// <summary>
		/// Singular values at or below this mark a singular position.
		/// </summary>
		[DataMember]
		public double SingularityDetectionTolerance { get; set; } = 1e-4;

		/// <summary>
		/// Singular values at or below this are damped to steer away from a singular position.
		/// </summary>
		[DataMember]
		public double SingularityAvoidanceTolerance { get; set; } = 1e-2;

		[DataMember]
		public int MaximumAllowedIterations { get; set; } = 1000;

		/// <summary>
		/// True to time the solving; the elapsed time is reported with the results.
		/// </summary>
		[DataMember]
		public bool UseMaximumAllowedTime { get; set; }

		/// <summary>
		/// Divides the average joint range into the largest joint step of an iteration.
		/// </summary>
		[DataMember]
		public double MaxAngleRange { get; set; } = 10d;

		/// <summary>
		/// Divides each joint range into the largest change of that joint in one iteration.
		/// </summary>
		[DataMember]
		public double MaxAngleDelta { get; set; } = 100d;

		/// <summary>
		/// Distance to a revolute joint limit under which the limit counts as reached.
		/// </summary>
		[DataMember]
		public rad RevoluteJointRangeLimitDetectionThreshold { get; set; } = new rad(Math.PI / 180d);

		/// <summary>
		/// Distance to a prismatic joint limit under which the limit counts as reached.
		/// </summary>
		[DataMember]
		public Metre PrismaticJointRangeLimitDetectionThreshold { get; set; } = new Metre(1e-3);

		/// <summary>
		/// One threshold per joint; null to use the revolute and prismatic thresholds.
		/// </summary>
		[DataMember]
		public IUnitizedValue[] JointRangeLimitDetectionThreshold { get; set; }

		public override SettingsBase Clone()
		{
			return new SolverConstraints(this);
		}

		#region Equality
		public bool Equals(SolverConstraints other)
		{
			if (ReferenceEquals(null, other))
				return false;
			if (ReferenceEquals(this, other))
				return true;
			return PositionTolerance.Equals(other.PositionTolerance)
			       && OrientationTolerance.Equals(other.OrientationTolerance)
			       && MeanErrorTolerance.Equals(other.MeanErrorTolerance)
			       && MaxErrorDelta.Equals(other.MaxErrorDelta)
			       && SingularityDetectionTolerance.Equals(other.SingularityDetectionTolerance)
			       && SingularityAvoidanceTolerance.Equals(other.SingularityAvoidanceTolerance)
			       && MaximumAllowedIterations == other.MaximumAllowedIterations
			       && UseMaximumAllowedTime == other.UseMaximumAllowedTime
			       && MaxAngleRange.Equals(other.MaxAngleRange)
			       && MaxAngleDelta.Equals(other.MaxAngleDelta)
			       && Equals(RevoluteJointRangeLimitDetectionThreshold, other.RevoluteJointRangeLimitDetectionThreshold)
			       && Equals(PrismaticJointRangeLimitDetectionThreshold, other.PrismaticJointRangeLimitDetectionThreshold)
			       && (JointRangeLimitDetectionThreshold == other.JointRangeLimitDetectionThreshold
			           || JointRangeLimitDetectionThreshold != null && other.JointRangeLimitDetectionThreshold != null
			           && JointRangeLimitDetectionThreshold.SequenceEqual(other.JointRangeLimitDetectionThreshold));
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as SolverConstraints);
		}

		public override int GetHashCode()
		{
			// ReSharper disable NonReadonlyMemberInGetHashCode
			return ((PositionTolerance.GetHashCode() * 397 ^ OrientationTolerance.GetHashCode()) * 397 ^ MeanErrorTolerance.GetHashCode()) * 397 ^ MaximumAllowedIterations;
			// ReSharper restore NonReadonlyMemberInGetHashCode
		}
		#endregion
	}
}
