/*
 * Resolves a target that keeps the current pose. Forward kinematics runs on the group graph at its
 * initial joint values, and the end point of the resolved graph is paired with the resolved
 * settings' initial joint values.
 */
namespace RENDALOR.Motion.Settings.Kinematics
{
	using System;
	using RENDALOR.Kinematics;
	using RENDALOR.Kinematics.Solvers.Forward;
	using RENDALOR.Kinematics.Solvers.Inverse;
	using RENDALOR.Spatial;
	using Newtonsoft.Json;
	using System.Runtime.Serialization;

	[DataContract]
	public class StaticTargetResolver : TargetResolver, IEquatable<StaticTargetResolver>
	{
		[JsonConstructor]
		public StaticTargetResolver()
		: base()
		{
		}

		protected StaticTargetResolver(StaticTargetResolver clonee)
		: base(clonee)
		{
		}

		public override bool Resolve(InverseSolverSettings resolvedInverseSolverSettings, InverseSolverSettings groupInverseSolverSettings)
		{
			groupInverseSolverSettings.KinematicGraph.SolveForwardKinematics<MatrixFrame>(groupInverseSolverSettings.InitialJointPositions, out var forwardSolverResults);

			var kinematicGraph = resolvedInverseSolverSettings.KinematicGraph;
			var jointPositions = resolvedInverseSolverSettings.InitialJointPositions;

			// The end point is read from the group's forward results, so it reflects the whole
			// group's initial configuration; no inverse solving happens, and the call always
			// returns true.
			var referenceFramePosition = forwardSolverResults.GetEndPoint<MatrixFrame>(kinematicGraph);

			this.Frame = new CompositeFrame(new ReferencedFrame(referenceFramePosition), jointPositions);
			this.IsSolved = true;

			return true;
		}

		public override Target Clone() => new StaticTargetResolver(this);

		public override bool Equals(TargetResolver other) => this.Equals(other as StaticTargetResolver);

		public bool Equals(StaticTargetResolver other) => base.Equals(other);
	}
}
