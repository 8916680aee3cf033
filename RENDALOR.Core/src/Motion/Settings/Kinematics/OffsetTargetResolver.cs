/*
 * Produces a target frame by offsetting from other targets. One Resolve averages the given targets
 * or clones the first, then moves the Cartesian frame by Offset relative to Reference. The
 * override gathers the world targets of the coordinated settings and passes the chosen one to
 * OffsetFrameResolver. That method shifts each prismatic joint so the end point lands Distance
 * away from the target along the joint axis, then recomputes the end point by forward kinematics.
 */
namespace RENDALOR.Motion.Settings.Kinematics
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.Serialization;
	using RENDALOR.Alerts;
	using RENDALOR.Kinematics;
	using RENDALOR.Kinematics.SolverManagers;
	using RENDALOR.Kinematics.Solvers.Inverse;
	using RENDALOR.Kinematics.Workspace;
	using RENDALOR.Kinematics.Solvers.Forward;
	using RENDALOR.Motion.Geometry;
	using RENDALOR.Objects;
	using RENDALOR.Spatial;
	using RENDALOR.Spatial.Curves;
	using RENDALOR.Spatial.Intersections;
	using RENDALOR.Units;
	using Length = RENDALOR.Units.Length;
	using Newtonsoft.Json;

	[DataContract]
	public class OffsetTargetResolver : TargetResolver, IEquatable<OffsetTargetResolver>
	{
		[DataMember]
		public new MatrixFrame Offset
		{
			get => this.offset;
			set
			{
				if (this.offset == value) return;
				this.offset = value;
				this.OnPropertyChanged();
			}
		}

		[DataMember]
		public new MatrixFrame Reference
		{
			get => this.reference;
			set
			{
				if (this.reference == value) return;
				this.reference = value;
				this.OnPropertyChanged();
			}
		}

		[DataMember]
		public bool Average
		{
			get => this.average;
			set
			{
				if (this.average == value) return;
				this.average = value;
				this.OnPropertyChanged();
			}
		}

		[DataMember]
		public Length.m Distance
		{
			get => this.distance;
			set
			{
				if (this.distance == value) return;
				this.distance = value;
				this.OnPropertyChanged();
			}
		}

		private MatrixFrame offset;
		private MatrixFrame reference;
		private bool average;
		private Length.m distance;

		/// <summary>
		/// Offset and Reference start unset; Average defaults to true, so several targets are
		/// merged unless told otherwise.
		/// </summary>
		[JsonConstructor]
		public OffsetTargetResolver(String alias, Length.m distance, Boolean average = true)
		: base(alias)
		{
			this.distance = distance;
			this.average = average;
		}

		/// <summary>
		/// Offset and Reference are cloned rather than shared, so editing the copy's frames leaves
		/// this resolver unchanged; null stays null.
		/// </summary>
		protected OffsetTargetResolver(OffsetTargetResolver clonee)
		: base(clonee)
		{
			this.offset = clonee.Offset?.Clone();
			this.reference = clonee.Reference?.Clone();
			this.average = clonee.Average;
			this.distance = clonee.Distance;
		}

		public bool Resolve(IEnumerable<Target> referenceTargets)
		{
			var arrayReferenceTargets = referenceTargets.ToArray();

			// With no reference targets nothing is resolved and Frame keeps its previous value.
			if (arrayReferenceTargets.Length == 0)
			{
				return false;
			}

			var target = Average ? Target.GetAverage(arrayReferenceTargets) : arrayReferenceTargets[0].Clone();

			// Without an explicit Reference, the target's own Cartesian frame becomes the pivot,
			// so Offset is applied in the target's local coordinates.
			var reference = this.Reference ?? target.Frame.CartesianFrame?.Frame;
			if (target.Frame.CartesianFrame != null && target.Frame.CartesianFrame.IsValid)
			{
				// Relocate maps the frame from the pivot to the pivot multiplied by Offset; a
				// missing or invalid Cartesian frame passes through unchanged.
				target.Frame.CartesianFrame.Frame = target.Frame.CartesianFrame.Frame.Relocate(reference, reference.Multiply(this.Offset));
			}

			this.Frame = target.Frame;
			return true;
		}

		public override bool Resolve(InverseSolverSettings resolvedInverseSolverSettings, InverseSolverSettings groupInverseSolverSettings)
		{
			var kinematicGraph = resolvedInverseSolverSettings.KinematicGraph;

			// Only prismatic positioners are accepted because OffsetFrameResolver adjusts
			// prismatic joint values alone.
			if (kinematicGraph.PositionerType != PositionerType.Prismatic)
			{
				throw new ArgumentInvalidAlert("Target resolver solving failed.", "Offset target resolver is only suitable for prismatic positioner.");
			}

			groupInverseSolverSettings.KinematicGraph.SolveForwardKinematics<MatrixFrame>(groupInverseSolverSettings.InitialJointPositions, out var forwardSolverResults);

			var kinematicActorTargetDictionary = new Dictionary<KinematicGraph, Target>();

			if (!groupInverseSolverSettings.TryGetCoordinatedSettings(resolvedInverseSolverSettings.KinematicGraph, out var coordinatedSettings))
			{
				throw new ArgumentInvalidAlert("Target resolver solving failed.", "Missing coordinated target.");
			}

			// Maps each decomposed graph to its target so GetTargetInWorld can look up the targets
			// it depends on; Dictionary.Add throws if a graph appears twice.
			foreach (var decomposedSetting in groupInverseSolverSettings.Decompose())
			{
				kinematicActorTargetDictionary.Add(decomposedSetting.KinematicGraph, decomposedSetting.Target);
			}

			var targets =
			(from s in coordinatedSettings
			select PathPlanner.GetTargetInWorld(s.KinematicGraph, kinematicActorTargetDictionary, out _, out _, out _, out _, out _, true))
			.ToArray();

			Target target;
			if (Average)
			{
				target = Target.GetAverage(targets);
			}
			else
			{
				target = targets[0];
			}

			this.Frame = OffsetFrameResolver(resolvedInverseSolverSettings, target.Frame, Distance);

			// Each waypoint gets the same offset, so a path stays Distance away from every one of
			// its points.
			if (target.Waypoints?.Count > 0)
			{
				this.Waypoints = target.Waypoints.Select(f => OffsetFrameResolver(resolvedInverseSolverSettings, f, Distance)).ToList();
			}

			this.IsSolved = true;

			return true;
		}

		/// <summary>
		/// Starts from a clone of the initial joint values, so non-prismatic joints keep their
		/// values and the settings are not altered; returns the new end point together with those
		/// joint values.
		/// </summary>
		public static CompositeFrame OffsetFrameResolver(InverseSolverSettings resolvedInverseSolverSettings, CompositeFrame relativeTargetInWorld, Length.m distance)
		{
			var kinematicGraph = resolvedInverseSolverSettings.KinematicGraph;
			var jointPositions = resolvedInverseSolverSettings.InitialJointPositions;
			var offsetJointPositions = resolvedInverseSolverSettings.InitialJointPositions.Clone();

			kinematicGraph.SolveForwardKinematics<QuaternionFrame>(jointPositions, out var initialForwardResults);
			var referenceFramePosition = initialForwardResults.GetEndPoint<MatrixFrame>(kinematicGraph);

			for (var jointIndex = 0; jointIndex < kinematicGraph.ActiveJoints.Count; jointIndex++)
			{
				if (kinematicGraph.ActiveJoints[jointIndex].Type != JointType.Prismatic) continue;

				var axisLine = InverseWorkspaceAnalysis.GetPrismaticAxisWorkspace(kinematicGraph, jointIndex);
				// Foot of the perpendicular from the target to the axis; the line from it to the
				// target and the axis direction span the plane that holds the circle.
				var closestPosition = axisLine.ClosestPosition(relativeTargetInWorld.CartesianFrame.Frame.Position, false);

				var targetLine = new Line(closestPosition, relativeTargetInWorld.CartesianFrame.Frame.Position);

				var plane = new MatrixFrame(relativeTargetInWorld.CartesianFrame.Frame.Position, new RotationMatrix(Vector3D.CrossProduct(axisLine.Direction, targetLine.Direction), true));

				// The circle is centred on the target and lies in a plane containing the axis, so
				// it meets the axis at the points exactly distance away from the target: none, one
				// or two.
				var circle = new Circle(plane, distance);

				var resultGeometry = axisLine.Intersect(circle);

				var currentPositionParameter = axisLine.ClosestParameter(referenceFramePosition.Position, true);
				// Picks the intersection nearest the current end point along the axis, so the
				// joint moves least; with no intersection, First throws InvalidOperationException.
				var t = resultGeometry.Select(i => axisLine.ClosestParameter((Vector3D)i.Result, true)).OrderBy(v => Math.Abs(v - currentPositionParameter)).First();

				var intersection = axisLine.PositionAt(t, true);
				var distanceParameter = axisLine.ClosestParameter(intersection, true);

				var jointPosition = (IMeasurement)kinematicGraph.ActiveJoints[jointIndex].Position;
				// The axis parameter is treated as a fraction of the joint range: for a range of 0
				// to 2 and a parameter of 0.25, the value is 0 + 2 × 0.25 = 0.5.
				var currentActiveJointPositionValue = jointPosition.Range.Min.Value + (jointPosition.Range.Max.Value - jointPosition.Range.Min.Value) * distanceParameter;

				offsetJointPositions.Values[jointIndex] = currentActiveJointPositionValue;
			}

			kinematicGraph.SolveForwardKinematics<QuaternionFrame>(offsetJointPositions, out var forwardSolverResults);

			var referenceFramePositionResult = forwardSolverResults.GetEndPoint<MatrixFrame>(kinematicGraph);

			return new CompositeFrame(new ReferencedFrame(referenceFramePositionResult), offsetJointPositions);
		}

		public override Target Clone() => new OffsetTargetResolver(this);

		public override bool Equals(TargetResolver other) => this.Equals(other as OffsetTargetResolver);

		/// <summary>
		/// Offset and Reference compare through object.Equals, so two null frames count as equal.
		/// </summary>
		public bool Equals(OffsetTargetResolver other) =>
			base.Equals(other)
			&& Equals(this.Offset, other.Offset)
			&& Equals(this.Reference, other.Reference)
			&& this.Average.Equals(other.Average)
			&& this.Distance.Equals(other.Distance);
	}
}
