/*
 * Holds the inputs and outputs of an inverse kinematics solve for one mechanism: the kinematic
 * graph, the starting joint positions, the programmed target and the constraints. AssignTarget
 * stores the programmed Target through AssignProgrammedTarget. It then turns it into either a
 * joint-space goal (JointTarget) or a Cartesian goal: InitialTarget plus an optional TargetHost,
 * from which SetTarget or ValidateSolvedTarget derives the world-space SolvedTarget. A
 * TargetResolver target leaves both goals empty until ResolveTargets fills JointTarget and
 * SolvedTarget. Property setters raise change notifications, and those feeding IsValid notify it
 * too.
 */
using RENDALOR.Alerts;
using RENDALOR.Kinematics.Solvers.Inverse.Constraints;
using RENDALOR.Kinematics.SolverManagers;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Motion;
using RENDALOR.Motion.Settings;
using RENDALOR.Motion.Settings.Kinematics;
using RENDALOR.Numerics;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial;
using System;
using System.Collections.Generic;

namespace RENDALOR.Kinematics.Solvers.Inverse
{
	public class InverseSolverSettings : SettingsBase, IEquatable<InverseSolverSettings>
	{
		public const string KinematicSettingsOverrideKeyword = "KinematicSettings";

		private KinematicGraph kinematicGraph;
		private JointPositions initialJointPositions;
		private JointPositions jointTarget;
		private QuaternionFrame solvedTarget;
		private QuaternionFrame initialTarget;
		private Reference targetHost;
		private DualQuaternion rootFrame;
		private DualQuaternion endPointFrameOffset;
		private MechanismConstraints mechanismConstraints = default;
		private TargetConstraints targetConstraints = default;
		private MechanismGroupSolvingStrategy solvingStrategy;
		private Target target;
		/// <summary>
		/// Backs CheckTargetSingularity; the clone constructor copies it and Equals compares it.
		/// </summary>
		private bool isEvaluatingExternalAxisSingularity;

		#region Parse

		/// <summary>
		/// Builds settings for a single mechanism over the mechanism's active joints. A null
		/// position list passes a null array on to JointPositions, and the constructor then assigns
		/// the target.
		/// </summary>
		public static void Create(
			Mechanism mechanism,
			[Signature("Initial Position", "Initial"), Default(null)] List<double> initialJointPositions,
			[Signature("target"), Default(null)] Target target,
			[Default(null)] [Signature("mechanismConstraints")] MechanismConstraints mechanismConstraints,
			[Default(null)] [Signature("targetConstraints")] TargetConstraints targetConstraints,
			[Default(null)] [Signature("solverConstraints")] SolverConstraints solverConstraints,
			out InverseSolverSettings inverseSolverSettings)
		{
			inverseSolverSettings = new InverseSolverSettings(
				new KinematicGraph(mechanism),
				new JointPositions(mechanism.ActiveJoints, initialJointPositions?.ToArray(), true),
				target,
				mechanismConstraints,
				targetConstraints,
				solverConstraints);
		}

		#endregion

		#region Parse
		
		/// <summary>
		/// Builds group settings as a CompositeInverseSolverSettings that wraps the primary and
		/// secondary settings over a graph of the whole group.
		/// </summary>
		public static void Create(
			Mechanism mechanicalGroup,
			[Signature("solvingStrategy"), Default(MechanismGroupSolvingStrategy.Coordinated)] MechanismGroupSolvingStrategy strategy,
			InverseSolverSettings primarySettings,
			List<InverseSolverSettings> secondariesSettings,
			out InverseSolverSettings inverseSolverSettings)
		{
			inverseSolverSettings = new CompositeInverseSolverSettings(
				new KinematicGraph(mechanicalGroup), strategy, primarySettings, secondariesSettings);
		}

		#endregion

		/// <summary>
		/// The target is assigned before the constraint objects exist; SetTarget only reads
		/// KinematicGraph, so this order works.
		/// </summary>
		public InverseSolverSettings(
			KinematicGraph kinematicGraph,
			JointPositions initialJointPositions,
			Target target,
			MechanismConstraints mechanismConstraints = null,
			TargetConstraints targetConstraints = null,
			SolverConstraints solverConstraints = null)
		{
			this.kinematicGraph = kinematicGraph;
			
			#region Target

			// Passing the graph's own Identity makes the identity checks inside AssignTarget match
			// this mechanism. With a null target only InitialJointPositions is set, falling back
			// to a new JointPositions over the active joints.
			AssignTarget(KinematicGraph.Identity, initialJointPositions, target);

			#endregion

			#region Constraints

			#region Customizable Constraints with Defaults

			// Fixed to CoordinatedCentralized here, while the composite Create defaults to
			// Coordinated.
			solvingStrategy = MechanismGroupSolvingStrategy.CoordinatedCentralized;
			this.mechanismConstraints = mechanismConstraints ?? new MechanismConstraints();
			this.targetConstraints = targetConstraints ?? new TargetConstraints();
			// SolverConstraints is a get-only auto-property, so only constructors can set it.
			SolverConstraints = solverConstraints ?? new SolverConstraints();

			#endregion

			#region Positioner Constraints

			// These flags are written into the TargetConstraints object, which may be the instance
			// the caller passed in, so the caller's object changes as well.
			if(KinematicGraph.PositionerType == PositionerType.Prismatic)
				TargetConstraints.IsOrientationFree = true;

			if(KinematicGraph.PositionerType == PositionerType.Rotary)
				TargetConstraints.IsPositionFree = true;

			#endregion

			#endregion
		}

		/// <summary>
		/// Chains with a null Target, so only the initial positions are set there. SetTarget then
		/// fills InitialTarget, SolvedTarget and TargetHost from the frame. Target stays null, so
		/// IsValid reports false for settings built this way.
		/// </summary>
		public InverseSolverSettings(
			KinematicGraph kinematicGraph,
			JointPositions initialJointPositions,
			IEligibleForFkReturn targetFrame,
			Reference targetReference,
			MechanismConstraints mechanismConstraints = null,
			TargetConstraints targetConstraints = null,
			SolverConstraints solverConstraints = null)
			: this(kinematicGraph, initialJointPositions, (Target)null, mechanismConstraints, targetConstraints, solverConstraints)
		{
			SetTarget(targetFrame, targetReference, false);
		}

		/// <summary>
		/// The chained constructor already sets InitialJointPositions from the null argument; this
		/// line sets it again the same way. jointTarget is written to the field directly, so no
		/// JointTarget notification is raised here.
		/// </summary>
		public InverseSolverSettings(
			KinematicGraph kinematicGraph,
			JointPositions jointTarget = null,
			MechanismConstraints mechanismConstraints = null,
			TargetConstraints targetConstraints = null,
			SolverConstraints solverConstraints = null)
			: this(kinematicGraph, default, default, mechanismConstraints, targetConstraints, solverConstraints)
		{
			InitialJointPositions = new JointPositions(KinematicGraph.ActiveJoints);

			this.jointTarget = jointTarget;
		}

		/// <summary>
		/// Sets only the graph and strategy. Every constraint, SolverConstraints and every target
		/// field stays null.
		/// </summary>
		public InverseSolverSettings(
			KinematicGraph kinematicGraph,
			MechanismGroupSolvingStrategy solvingStrategy)
		{
			this.kinematicGraph = kinematicGraph;

			this.solvingStrategy = solvingStrategy;
		}

		/// <summary>
		/// Copies positions, frames, constraints and Target where they are non-null, each through
		/// its own Clone or copy constructor. KinematicGraph and TargetHost are reused as the same
		/// references.
		/// </summary>
		protected InverseSolverSettings(InverseSolverSettings clonee) : base(clonee)
		{
			kinematicGraph = clonee.KinematicGraph;

			InitialJointPositions = clonee.InitialJointPositions?.Clone();
			jointTarget = clonee.JointTarget?.Clone();

 			solvedTarget = clonee.SolvedTarget == null ? null : new QuaternionFrame(clonee.SolvedTarget);

			initialTarget = clonee.InitialTarget == null ? null : new QuaternionFrame(clonee.InitialTarget);
			targetHost = clonee.TargetHost;
			rootFrame = clonee.RootFrame == null ? null : new DualQuaternion(clonee.RootFrame);
			endPointFrameOffset = clonee.EndPointFrameOffset == null ? null : new DualQuaternion(clonee.EndPointFrameOffset);

			mechanismConstraints = (MechanismConstraints)clonee.MechanismConstraints?.Clone();
			targetConstraints = (TargetConstraints)clonee.TargetConstraints?.Clone();

			SolverConstraints = (SolverConstraints)clonee.SolverConstraints?.Clone();
			solvingStrategy = clonee.SolvingStrategy;

			target = clonee.Target?.Clone();

			isEvaluatingExternalAxisSingularity = clonee.isEvaluatingExternalAxisSingularity;
		}

		#region Properties
		
		// Initial Properties
		public KinematicGraph KinematicGraph
		{
			get => kinematicGraph;
			set
			{
				kinematicGraph = value;

				// IsValid is notified because it depends on the graph being non-null.
				OnPropertyChanged(nameof(IsValid));
				OnPropertyChanged(nameof(KinematicGraph));
			}
		}

		public virtual JointPositions InitialJointPositions
		{
			get => initialJointPositions;
			set
			{
				initialJointPositions = value;

				OnPropertyChanged(nameof(IsValid));
				OnPropertyChanged(nameof(InitialJointPositions));
			}
		}

		public JointPositions JointTarget
		{
			get => jointTarget;
			set
			{
				jointTarget = value;

				OnPropertyChanged(nameof(JointTarget));
			}
		}
		
		public QuaternionFrame SolvedTarget
		{
			get => solvedTarget;
			set
			{
				solvedTarget = value;

				OnPropertyChanged(nameof(SolvedTarget));
			}
		}
		
		public QuaternionFrame InitialTarget
		{
			get => initialTarget;
			set
			{
				initialTarget = value;

				OnPropertyChanged(nameof(InitialTarget));
			}
		}

		public Reference TargetHost
		{
			get => targetHost;
			set
			{
				targetHost = value;

				OnPropertyChanged(nameof(TargetHost));
			}
		}

		public DualQuaternion RootFrame
		{
			get => rootFrame;
			set
			{
				rootFrame = value;

				OnPropertyChanged(nameof(RootFrame));
			}
		}

		public DualQuaternion EndPointFrameOffset
		{
			get => endPointFrameOffset;
			set
			{
				endPointFrameOffset = value;

				OnPropertyChanged(nameof(EndPointFrameOffset));
			}
		}

		// Global Properties

		public virtual bool IsComposite => false;

		public MechanismConstraints MechanismConstraints // Contrainsts on the Robot Mechanism Joints
		{
			get => this.mechanismConstraints;
			internal set
			{
				this.mechanismConstraints = value;

				OnPropertyChanged(nameof(MechanismConstraints));
			}
		}

		public TargetConstraints TargetConstraints // Contrainsts on the Target Frame
		{
			get => this.targetConstraints;
			internal set
			{
				this.targetConstraints = value;

				OnPropertyChanged(nameof(TargetConstraints));
			}
		}

		public SolverConstraints SolverConstraints { get; }

		public MechanismGroupSolvingStrategy SolvingStrategy
		{
			get => solvingStrategy;
			set
			{
				solvingStrategy = value;

				OnPropertyChanged(nameof(SolvingStrategy));
			}
		}

		public Target Target
		{
			get => target;
			private set
			{
				target = value;

				OnPropertyChanged(nameof(IsValid));
				OnPropertyChanged(nameof(Target));
			}
		}

		public bool CheckTargetSingularity
		{
			get => isEvaluatingExternalAxisSingularity;
			set
			{
				isEvaluatingExternalAxisSingularity = value;
				OnPropertyChanged(nameof(CheckTargetSingularity));
			}
		}

		#endregion

		/// <summary>
		/// Only the programmed Target is required. JointTarget and SolvedTarget may still be empty
		/// until ResolveTargets runs.
		/// </summary>
		public override bool IsValid => KinematicGraph != null && InitialJointPositions != null && Target != null;

		/// <summary>
		/// Returns false for a null identifier. For a null target it returns false after setting
		/// the initial positions. Otherwise it stores the programmed target, then picks a case in
		/// order: a joint frame wins over a Cartesian frame when both are present. A TargetResolver
		/// with neither frame returns true and leaves the goals for ResolveTargets. Any other
		/// target throws.
		/// </summary>
		public bool AssignTarget(
			Identifier mechanismIdentifier,
			JointPositions initialJointPositions,
			Target target)
		{
			if (mechanismIdentifier == null)
				return false;

			if (target == null)
			{
				InitialJointPositions = initialJointPositions ?? new JointPositions(KinematicGraph.ActiveJoints);

				return false;
			}

			AssignProgrammedTarget(
				mechanismIdentifier,
				initialJointPositions,
				target);

			switch (target)
			{
				case var targetCase when targetCase.Frame?.JointFrame != null:
				{
					AssignTarget(
						mechanismIdentifier,
						initialJointPositions,
						target.Frame.JointFrame);

					return true;
				}
				case var targetCase when targetCase.Frame?.CartesianFrame != null:
				{
					AssignTarget(
						mechanismIdentifier,
						initialJointPositions,
						target.Frame.CartesianFrame.Frame,
						target.Frame.CartesianFrame.Host);

					return true;
				}
				case TargetResolver _:
				{
					return true;
				}
				default:
				{
					throw new ArgumentInvalidAlert("Inverse solver settings creation failed.", "Target.");
				}
			}
		}

		/// <summary>
		/// Clears both Cartesian frames so that JointTarget alone describes the goal. An identifier
		/// that does not match this graph changes nothing and returns false.
		/// </summary>
		public virtual bool AssignTarget(
			Identifier mechanismIdentifier,
			JointPositions initialJointPositions,
			JointPositions solvedJointPositions)
		{
			if (mechanismIdentifier != null && mechanismIdentifier.Equals(KinematicGraph.Identity))
			{
				InitialJointPositions = initialJointPositions ?? new JointPositions(KinematicGraph.ActiveJoints);

				InitialTarget = null;
				SolvedTarget = null;

				JointTarget = solvedJointPositions;
				
				return true;
			}

			return false;
		}

		/// <summary>
		/// Public entry that forwards with isTargetHostOnMechanicalGroup set to false.
		/// </summary>
		public virtual bool AssignTarget(
			Identifier mechanismIdentifier,
			JointPositions initialJointPositions,
			IEligibleForFkReturn target,
			Reference referencedTargetHost = null)
		{
			return AssignTarget(mechanismIdentifier, initialJointPositions, target, referencedTargetHost, false);
		}

		internal virtual bool AssignTarget(
			Identifier mechanismIdentifier,
			JointPositions initialJointPositions,
			IEligibleForFkReturn target,
			Reference referencedTargetHost,
			bool isTargetHostOnMechanicalGroup)
		{
			if (mechanismIdentifier != null && mechanismIdentifier.Equals(KinematicGraph.Identity))
			{
				// Clearing JointTarget keeps the Cartesian goal exclusive; SetTarget clears it
				// again as well.
				JointTarget = null;
				
				InitialJointPositions = initialJointPositions ?? new JointPositions(KinematicGraph.ActiveJoints);

				SetTarget(target, referencedTargetHost, isTargetHostOnMechanicalGroup);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Unlike the other AssignTarget overloads, a null initialJointPositions is stored as null
		/// here, not replaced with a new set.
		/// </summary>
		public virtual bool AssignProgrammedTarget(Identifier mechanismIdentifier, JointPositions initialJointPositions, Target target)
		{
			if (mechanismIdentifier != null && mechanismIdentifier.Equals(KinematicGraph.Identity))
			{
				InitialJointPositions = initialJointPositions;
				
				Target = target;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Resets the three target outputs first, then picks one case. A null target leaves them
		/// cleared but keeps TargetHost. A null or world reference uses the frame as is. A
		/// reference movable within this graph clears everything, including InitialTarget. A host
		/// on the mechanical group defers SolvedTarget. Any other host maps the frame into world.
		/// </summary>
		private void SetTarget(
			IEligibleForFkReturn target,
			Reference reference,
			bool isTargetHostOnMechanicalGroup = false)
		{
			JointTarget = null;

			SolvedTarget = null;
			InitialTarget = null;

			if (target == null)
				return;

			InitialTarget = RENDALOR.Spatial.QuaternionFrame.Convert(target);

			if (reference == null || reference.IsWorld)
			{
				// SolvedTarget and InitialTarget become the same QuaternionFrame instance, so
				// changing one's contents changes the other.
				SolvedTarget = InitialTarget;
				TargetHost = null;

				return;
			}

			// A frame on a host that this mechanism moves has no fixed world pose, so no Cartesian
			// goal is kept.
			if (KinematicGraph.IsReferenceMovable(reference))
			{
				SolvedTarget = null;
				InitialTarget = null;
				TargetHost = null;

				return;
			}

			TargetHost = reference;

			// Left null here so that ValidateSolvedTarget can decide later against the group
			// graph.
			if (isTargetHostOnMechanicalGroup)
			{
				SolvedTarget = null;

				return;
			}

			// Example: a host at world translation (1,0,0) with identity rotation and
			// InitialTarget at (0,2,0), also unrotated, gives SolvedTarget at (1,2,0).
			SolvedTarget = new QuaternionFrame(TargetHost.LocationInWorld(false).Multiply(new MatrixFrame(InitialTarget)));
		}

		/// <summary>
		/// Checked against the group graph, because a host that is fixed for this mechanism can
		/// still move with another member. A host that stays fixed gives its world location times
		/// InitialTarget.
		/// </summary>
		internal virtual void ValidateSolvedTarget(KinematicGraph mechanicalGroupKinematicGraph)
		{
			if (TargetHost == null)
			{
				// No host means InitialTarget is already in world coordinates; a null
				// InitialTarget yields a null SolvedTarget.
				SolvedTarget = InitialTarget;
				return;
			}

			if (mechanicalGroupKinematicGraph.IsReferenceMovable(TargetHost))
			{
				SolvedTarget = null;
			}
			else
			{
				SolvedTarget = new QuaternionFrame(TargetHost.LocationInWorld(false).Multiply(new MatrixFrame(InitialTarget)));
			}
		}

		/// <summary>
		/// A standalone mechanism acts as its own group settings.
		/// </summary>
		public virtual void ResolveTargets() => ResolveTargets(this);

		/// <summary>
		/// Throws when no programmed Target is set. Targets other than TargetResolver keep the
		/// goals that AssignTarget produced.
		/// </summary>
		internal virtual void ResolveTargets(InverseSolverSettings groupInverseSolverSettings)
		{
			if (Target == null)
				throw new ArgumentInvalidAlert("Missing target.", "target");
			
			if (Target is TargetResolver targetResolver)
			{
				// Resolve runs first, and its resulting joint and Cartesian frames are then copied
				// into JointTarget and a new SolvedTarget.
				targetResolver.Resolve(this, groupInverseSolverSettings);

				JointTarget = targetResolver.Frame.JointFrame;
				SolvedTarget = new QuaternionFrame(targetResolver.Frame.CartesianFrame.Frame);
			}
		}

		/// <summary>
		/// A single mechanism has no coordinated settings, so this always returns false with a null
		/// list.
		/// </summary>
		internal virtual bool TryGetCoordinatedSettings(KinematicGraph kinematicActor, out List<InverseSolverSettings> coordinatedSettings, List<InverseSolverSettings> parentSecondarySettings = null)
		{
			coordinatedSettings = null;

			return false;
		}

		/// <summary>
		/// Returns this only when the actor's identity equals this graph's identity; otherwise it
		/// returns null.
		/// </summary>
		internal virtual InverseSolverSettings GetInverseSolverSettings(KinematicGraph kinematicActor) => this.KinematicGraph.Identity.Equals(kinematicActor.Identity) ? this : null;

		/// <summary>
		/// A single mechanism decomposes into a list holding only itself.
		/// </summary>
		internal virtual List<InverseSolverSettings> Decompose() => new List<InverseSolverSettings> { this };

		public override SettingsBase Clone() => new InverseSolverSettings(this);

		/// <summary>
		/// Compares every stored member with object.Equals, so each member type's own Equals
		/// decides, including for the KinematicGraph that clones share.
		/// </summary>
		public virtual bool Equals(InverseSolverSettings other)
		{
			if (this == other)
			{
				return true;
			}

			if(other == null)
			{
				return false;
			}

			return object.Equals(KinematicGraph, other.KinematicGraph) &&
				object.Equals(InitialJointPositions, other.InitialJointPositions) &&
				object.Equals(JointTarget, other.JointTarget) &&
				object.Equals(SolvedTarget, other.SolvedTarget) &&
				object.Equals(InitialTarget, other.InitialTarget) &&
				object.Equals(TargetHost, other.TargetHost) &&
				object.Equals(RootFrame, other.RootFrame) &&
				object.Equals(EndPointFrameOffset, other.EndPointFrameOffset) &&
				object.Equals(MechanismConstraints, other.MechanismConstraints) &&
				object.Equals(TargetConstraints, other.TargetConstraints) &&
				object.Equals(SolverConstraints, other.SolverConstraints) &&
				object.Equals(SolvingStrategy, other.SolvingStrategy) &&
				object.Equals(Target, other.Target) &&
				object.Equals(isEvaluatingExternalAxisSingularity, other.isEvaluatingExternalAxisSingularity);

		}

		/// <summary>
		/// Any object that is not an InverseSolverSettings becomes null and compares unequal.
		/// </summary>
		public override bool Equals(object obj)
			=> Equals(obj as InverseSolverSettings);
	}
}
