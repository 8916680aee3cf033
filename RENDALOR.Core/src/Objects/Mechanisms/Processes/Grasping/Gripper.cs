/*
 * Defines grippers: tools that build take and release procedures for parts, together with
 * functions that create them. Take and Release both route into Connect. Connect lets the base tool
 * build the procedure, then asks the virtual TakeSimulation or ReleaseSimulation hook for extra
 * steps and appends them to the root action set's simulation override. The base hooks supply one
 * named procedure. ParallelGripper adds one joint-space motion per finger toward targets from
 * GetGraspingTargets or GetReleaseTargets. CreateParallelGripper rebuilds the cached instance on
 * each run and keeps its identity.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Display;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects.Mechanisms.History;
using RENDALOR.Objects.Parts;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Runtime;
using RENDALOR.Serialization;
using RENDALOR.Spatial;
using RENDALOR.Units.Mass;
using Newtonsoft.Json;
using static RENDALOR.Motion.Settings.MotionSpace;

namespace RENDALOR.Objects.Mechanisms.Processes.Grasping
{
	[DataContract]
	public class Gripper : Tool
	{
		private const string GripperSet = "73d14a19-8971-4945-8bf6-d01d9cf9ca10";
		private const string VacuumGripperSet = "2efa8698-e13b-4f65-8783-c11ba08a6269";
		private const string ParallelGripperSet = "9246b655-4455-45e3-8ce2-10f967a5c2a9";

		protected Gripper()
		{
		}

		public Gripper(Identifier identity, MatrixFrame tcp, params IObjectGraphEntity[] components)
			: base(identity, tcp, components)
		{
		}

		[Function("{CDD42EDE-97D1-4BB4-A0A5-F7211FD4CA12}", "Gripper", "Gripper")]
		[FunctionSet(GripperSet, "Gripper", "Gripper", "Creates a generic gripper.", -1)]
		[FunctionSuite("{541510C7-8C7D-4DD5-9130-AC26D34C5E9C}")]
		public static void Create([Hidden][Cached] ref Gripper instance, [Default("Tool")] string alias, MatrixFrame frame,
			[Default] List<Mesh> body, [Default] List<MeshDisplayStyle> color, [Default] Mass mass,
			[Default] MatrixFrame centerOfMass, MatrixFrame toolFrame, [Rendered] out Gripper tool)
		{
			// InitializeCreation yields the tool frame, identity and base entity that the
			// constructor below needs. FinalizeCreation then applies mass and center of mass to
			// the new instance.
			toolFrame = InitializeCreation(instance, alias, frame, body, color, mass, centerOfMass, toolFrame,
				out var identity, out var toolBase);

			instance = new Gripper(identity, toolFrame, toolBase)
			{
				IsRuntimeAssembly = true
			};

			FinalizeCreation(instance, mass, centerOfMass);

			tool = instance;
			WarnIfHeavy(tool.Base.Body.HighestResolution);
		}

		[Function("{0C970FBB-0C29-4E5F-8641-D4588605E5E0}", "Gripper", "Gripper")]
		[FunctionSet(VacuumGripperSet, "Vacuum Gripper", "Gripper", "Creates a vacuum gripper.", 2, "", GripperSet)]
		[FunctionSuite("{541510C7-8C7D-4DD5-9130-AC26D34C5E9C}")]
		public static void Create([Hidden][Cached] ref VacuumGripper instance, [Default("Tool")] string alias, MatrixFrame frame,
			[Default] List<Mesh> body, [Default] List<MeshDisplayStyle> color, [Default] Mass mass,
			[Default] MatrixFrame centerOfMass, MatrixFrame toolFrame, [Rendered] out VacuumGripper tool)
		{
			// Same flow as the generic gripper, except that InitializeCreation gets an extra false
			// argument and the base entity is passed as an explicit array.
			toolFrame = InitializeCreation(instance, alias, frame, body, color, mass, centerOfMass, toolFrame,
				out var identity, out var toolBase, false);

			instance = new VacuumGripper(identity, toolFrame, new IObjectGraphEntity[] { toolBase })
			{
				IsRuntimeAssembly = true
			};

			FinalizeCreation(instance, mass, centerOfMass);

			tool = instance;
			WarnIfHeavy(tool.Base.Body.HighestResolution);
		}

		public static void CreateParallelGripper([Hidden][Cached] ref ParallelGripper instance, [Default("Parallel Gripper")] string alias,
			List<IObjectGraphEntity> components, List<IObjectGraphEntity> leftFinger, List<IObjectGraphEntity> rightFinger,
			MatrixFrame toolFrame, [Default(0.0)] Mass mass, [Signature("Center of Mass")][Default] MatrixFrame centerOfMass,
			[Rendered] out ParallelGripper tool)
		{
			// Reusing the cached instance's identity keeps the rebuilt gripper under the same
			// identifier across runs. A new identifier is made from the alias only when there is
			// no previous instance.
			var identity = instance?.Identity ?? new Identifier(alias);

			// A non-empty alias overrides the reused identity's alias, so renaming the input
			// renames the existing gripper.
			if (instance?.Identity != null && !string.IsNullOrEmpty(alias))
			{
				instance.Identity.Alias = alias;
			}

			// The previous instance is disposed before its replacement is built, but its identity
			// object is handed on to the new gripper.
			if (instance != null)
			{
				instance.Dispose();
			}

			instance = new ParallelGripper(identity, components, leftFinger, rightFinger, toolFrame);

			// A null mass or center of mass leaves whatever value the constructor set.
			if (mass != null)
			{
				instance.Mass = mass;
			}

			if (centerOfMass != null)
			{
				instance.CenterOfMass = centerOfMass;
			}

			tool = instance;
			WarnIfHeavy(tool.Base.Body.HighestResolution);

			// Registers the new gripper's active end point edge in the current session's object
			// graph.
			Session.Current.ObjectGraph.AddEdge(instance.ActiveEndPoint);
		}

		public Procedure Take(Part part, Procedure execution = null)
		{
			return Connect(part, GraphOperation.Connect, execution);
		}

		public Procedure Release(Part part, Procedure execution = null)
		{
			return Connect(part, GraphOperation.Disconnect, execution);
		}

		/// <summary>
		/// Extra steps reach the override only when the procedure's root is an ActionSet; otherwise
		/// they are dropped without error. Null steps and steps with one vertex or fewer are also
		/// filtered out.
		/// </summary>
		internal override Procedure Connect(Part part, GraphOperation action, Procedure procedure = null)
		{
			procedure = base.Connect(part, action, procedure);

			// Building of procedure is manipulator-dependent
			var additionalSteps = action == GraphOperation.Connect ? TakeSimulation(part) : ReleaseSimulation(part);

			if (additionalSteps != null && additionalSteps.Count > 0)
			{
				(procedure.Root as ActionSet)?.SimulationOverride.AddRange(additionalSteps.Where(s => s != null && s.VertexCount > 1));
			}

			return procedure;
		}

		/// <summary>
		/// Subclasses call these hooks to get the list, then append their own steps, as
		/// ParallelGripper does.
		/// </summary>
		protected virtual List<Procedure> TakeSimulation(Part part)
		{
			return CreateSimulationOverride(GraphOperation.Connect);
		}

		protected virtual List<Procedure> ReleaseSimulation(Part part)
		{
			return CreateSimulationOverride(GraphOperation.Disconnect);
		}

		/// <summary>
		/// Returns a fresh list holding one procedure named Take or Release, so overrides can
		/// append to it without affecting other calls.
		/// </summary>
		private static List<Procedure> CreateSimulationOverride(GraphOperation action)
		{
			var procedure = new Procedure
			{
				Identity = new Identifier(action == GraphOperation.Connect ? "Take" : "Release")
			};

			return new List<Procedure>(new[] { procedure });
		}
	}

	/// <summary>
	/// A fingered gripper whose two finger mechanisms are found among its sub-mechanisms by alias
	/// and are driven separately during simulated take and release.
	/// </summary>
	public class ParallelGripper : FingeredGripper
	{
		private Mechanism leftFinger;
		private Mechanism rightFinger;

		public ParallelGripper(Identifier identity, IEnumerable<IObjectGraphEntity> body,
			IEnumerable<IObjectGraphEntity> leftFinger, IEnumerable<IObjectGraphEntity> rightFinger, MatrixFrame tcp,
			bool hasSingleMotor = false, bool areFingersSynchronous = true)
			: base(identity, tcp, body, hasSingleMotor, areFingersSynchronous, leftFinger, rightFinger)
		{
			// Inspect which mechanims have been referenced for the left and right fingers.
			this.leftFinger = SubMechanisms.Keys.First(sm => sm.Identity.Alias.Equals("Finger #0"));

			// Each lookup must run before its rename. First throws InvalidOperationException if no
			// sub-mechanism has alias Finger #0, and the same holds for Finger #1 below. The
			// fields are set directly, so no property-change notification fires during
			// construction.
			LeftFinger.Identity.Alias = "Left Finger";

			this.rightFinger = SubMechanisms.Keys.First(sm => sm.Identity.Alias.Equals("Finger #1"));
			RightFinger.Identity.Alias = "Right Finger";
		}

		public Mechanism LeftFinger
		{
			get => leftFinger;
			protected set
			{
				// Assigning the same finger again raises no change notification.
				if (Equals(leftFinger, value)) return;
				leftFinger = value;
				OnPropertyChanged(nameof(LeftFinger));
			}
		}

		public Mechanism RightFinger
		{
			get => rightFinger;
			protected set
			{
				if (Equals(rightFinger, value)) return;
				rightFinger = value;
				OnPropertyChanged(nameof(RightFinger));
			}
		}

		protected override List<Procedure> TakeSimulation(Part part)
		{
			var additionalSteps = base.TakeSimulation(part);
			// targets[0] drives the left finger and targets[1] the right finger, so the returned
			// list must hold at least two entries.
			var targets = GetGraspingTargets(part);

			additionalSteps.AddRange(Actuate(targets[0], targets[1]));
			return additionalSteps;
		}

		protected override List<Procedure> ReleaseSimulation(Part part)
		{
			var additionalSteps = base.ReleaseSimulation(part);
			var targets = GetReleaseTargets(part);

			additionalSteps.AddRange(Actuate(targets[0], targets[1]));
			return additionalSteps;
		}

		/// <summary>
		/// Returns one procedure per finger, left finger first.
		/// </summary>
		private List<Procedure> Actuate(Target leftFingerTarget, Target rightFingerTarget)
		{
			var actuateLeftFinger = ActuateFinger(LeftFinger, leftFingerTarget);
			var actuateRightFinger = ActuateFinger(RightFinger, rightFingerTarget);

			return new List<Procedure>(new[] { actuateLeftFinger, actuateRightFinger });
		}

		private static Procedure ActuateFinger(Mechanism finger, Target target)
		{
			// Each finger gets its own direct motion action named Actuate, which moves that finger
			// mechanism to its target in joint space.
			var action = new DirectMotionAction(
				new DirectMotionActionSettings(finger, target,
					target.Frame?.JointFrame != null ? MotionSpace.Joint : MotionSpace.Joint), "Actuate");

			var procedure = new Procedure();
			// The action is linked to the root twice, once as the default vertex. Connect keeps
			// only procedures with more than one vertex.
			procedure.AddDefaultRootLinkedVertex(action);
			procedure.AddRootLinkedVertex(action);
			return procedure;
		}
	}

	/// <summary>
	/// Adds no behaviour; it gives the vacuum creation function its own gripper type.
	/// </summary>
	public class VacuumGripper : Gripper
	{
		public VacuumGripper(Identifier identity, MatrixFrame tcp, IObjectGraphEntity[] components)
			: base(identity, tcp, components)
		{
		}
	}
}
