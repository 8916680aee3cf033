/*
 * Checks two groups of parts for contact or nearness, either along the motions of a solved
 * sequence or in a single controller state, and returns a CollisionDiagnostic listing each hit, or
 * null when there are none. The static Create overloads make every supplied body volumetric and
 * pass on to the constructor, which drops parts without a valid body and settles the threshold.
 * Both diagnose methods pair each part of group A with each part of group B and express B's
 * location in A's frame. They then hand the pair to RunTest, which picks approximate or exact
 * geometry from Precision.
 */
using RENDALOR.Alerts;
using RENDALOR.Control;
using RENDALOR.Kinematics;
using RENDALOR.Motion.Planning;
using RENDALOR.Objects.Parts;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading;
using System.Runtime.Serialization;
using RENDALOR.Spatial;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Units.Length;

namespace RENDALOR.Diagnosis.Collisions
{
	[DataContract]
	public class CollisionDiagnosis : DiagnosisBase
	{
		private IEnumerable<Part> groupA;
		private IEnumerable<Part> groupB;
		/// <summary>
		/// Distance at or below which a pair counts as colliding while ThresholdEnabled is true;
		/// otherwise it holds Length.DefaultEpsilon.
		/// </summary>
		private m threshold;
		/// <summary>
		/// Chooses between a distance query (true) and a plain intersection query (false) in
		/// RunTest.
		/// </summary>
		private bool thresholdEnabled;
		/// <summary>
		/// Each setter raises OnPropertyChanged only when the stored value actually changes.
		/// </summary>
		[DataMember]
		public IEnumerable<Part> GroupA { get => groupA; protected set { if (!Equals(groupA, value)) { groupA = value; OnPropertyChanged(nameof(GroupA)); } } }
		[DataMember]
		public IEnumerable<Part> GroupB { get => groupB; protected set { if (!Equals(groupB, value)) { groupB = value; OnPropertyChanged(nameof(GroupB)); } } }
		[DataMember]
		public m Threshold { get => threshold; protected set { if (threshold != value) { threshold = value; OnPropertyChanged(nameof(Threshold)); } } }
		protected bool ThresholdEnabled { get => thresholdEnabled; set { if (thresholdEnabled != value) { thresholdEnabled = value; OnPropertyChanged(nameof(ThresholdEnabled)); } } }
		/// <summary>
		/// Makes every body in both lists volumetric before construction, so the constructor's
		/// validity filter sees the converted bodies; a null threshold becomes 0, which leaves the
		/// threshold disabled.
		/// </summary>
		[FunctionSuite("{2F70315C-9D94-49F0-8B54-F7F55453FFAF}", "Diagnosis", "Diagnosis", "Creates a diagnosis to be run during solving or simulation.", -1, "Diagnosis")]
		[FunctionSet("{34F45C4E-9093-4637-BBDA-2272C04036A8}", "Collision", "Collision", "Creates a collision diagnosis which checks for collisions between groups of parts.", 0, "Collision Diagnosis", null)]
		[Function("{5C302A19-FE12-4B9C-BBDF-0859811FB9B3}", "Collision", "Collision", "", 1, "", false, null)]
		[FunctionCategory("8ed6cce6-5d86-4802-9bb4-88066e850535")]
		[FunctionSubcategory("3af6ad0b-c0ce-4d24-8a76-5e073d4ad8bf")]
		public static void Create([Default("Collision Check")]string alias, List<Part> groupA, List<Part> groupB, [Default(DiagnosisPrecision.Representative)] DiagnosisPrecision precision, [Default(0d)] Length threshold, [Default(AlertLevel.Info)] AlertLevel stopLevel, [Default(true)] bool diagnoseSolution, [Default(true)] bool diagnoseExecution, out CollisionDiagnosis diagnosis)
		{
			foreach (Part p in groupA) p.Body.EnsureVolumetric(0);
			foreach (Part p in groupB) p.Body.EnsureVolumetric(0);
			diagnosis = new CollisionDiagnosis(alias, groupA, groupB, threshold?.Value ?? 0, precision, stopLevel, diagnoseSolution, diagnoseExecution);
		}
		/// <summary>
		/// Shorter overload: one flag drives both solving and execution runs, with Representative
		/// precision and an Info stop level.
		/// </summary>
		[FunctionSuite("{2F70315C-9D94-49F0-8B54-F7F55453FFAF}", "Diagnosis", "Diagnosis", "Creates a diagnosis to be run during solving or simulation.", -1, "Diagnosis")]
		[FunctionSet("{34F45C4E-9093-4637-BBDA-2272C04036A8}", "Collision", "Collision", "Creates a collision diagnosis which checks for collisions between groups of parts.", 0, "Collision Diagnosis", null)]
		[Function("{2887C392-CC25-44BA-9F40-DBED62F1B05E}", "Collision", "Collision", "", 0, "", false, null)]
		[FunctionCategory("8ed6cce6-5d86-4802-9bb4-88066e850535")]
		[FunctionSubcategory("3af6ad0b-c0ce-4d24-8a76-5e073d4ad8bf")]
		public static void Create([Default("Collision Check")] string alias, List<Part> groupA, List<Part> groupB, [Default(0d)] Length threshold, [Default(true)]bool diagnose, out CollisionDiagnosis diagnosis) => Create(alias, groupA, groupB, DiagnosisPrecision.Representative, (Length)(threshold?.Value ?? 0), AlertLevel.Info, diagnose, diagnose, out diagnosis);
		/// <summary>
		/// Overload without an alias, which uses "Collision Check" as the alias.
		/// </summary>
		[FunctionSuite("{2F70315C-9D94-49F0-8B54-F7F55453FFAF}", "Diagnosis", "Diagnosis", "Creates a diagnosis to be run during solving or simulation.", -1, "Diagnosis")]
		[FunctionSet("{34F45C4E-9093-4637-BBDA-2272C04036A8}", "Collision", "Collision", "Creates a collision diagnosis which checks for collisions between groups of parts.", 0, "Collision Diagnosis", null)]
		[Function("{999C7E3B-3567-42E0-943F-CC6A572DCB16}", "Collision", "Collision", "", 0, "", false, null), Obsolete]
		[FunctionCategory("8ed6cce6-5d86-4802-9bb4-88066e850535")]
		[FunctionSubcategory("3af6ad0b-c0ce-4d24-8a76-5e073d4ad8bf")]
		public static void Create(List<Part> groupA, List<Part> groupB, [Default(DiagnosisPrecision.Representative)] DiagnosisPrecision precision, [Default(0d)] Length threshold, [Default(true)]bool runDuringSolving, [Default(true)]bool runDuringExecution, out CollisionDiagnosis diagnosis) => Create("Collision Check", groupA, groupB, precision, (Length)(threshold?.Value ?? 0), AlertLevel.Info, runDuringSolving, runDuringExecution, out diagnosis);

		public CollisionDiagnosis(string alias, IEnumerable<Part> groupA, IEnumerable<Part> groupB, m threshold, DiagnosisPrecision precision = DiagnosisPrecision.Representative, AlertLevel criticality = AlertLevel.Info, bool runDuringSolving = true, bool runDuringExecution = true) : base(alias, precision, criticality, runDuringSolving, runDuringExecution)
		{
			// Where is deferred, so Body and IsValid are re-checked every time a group is
			// enumerated, not only here.
			this.groupA = groupA.Where(p => p.Body != null && p.Body.IsValid);
			this.groupB = groupB.Where(p => p.Body != null && p.Body.IsValid);
			// Example: a threshold of 0 leaves it disabled and stores DefaultEpsilon; any value
			// above DefaultEpsilon is kept and enables distance testing.
			thresholdEnabled = threshold.Value > Length.DefaultEpsilon;
			this.threshold = ThresholdEnabled ? threshold : (m)Length.DefaultEpsilon;
			// Builds the bodies' trees up front for the filtered parts; RunTest still ensures them
			// again before each test.
			foreach (Part p in GroupA) p.Body.EnsureAllTrees();
			foreach (Part p in GroupB) p.Body.EnsureAllTrees();
		}

		public override Diagnostic DiagnoseSequence(Sequence sequence, CancellationToken? cancel)
		{
			List<Alert> collisions = new List<Alert>();
			foreach (var motion in sequence.Motions)
			{
				cancel?.ThrowIfCancellationRequested();
				var kg = motion.KinematicGraph;
				// Without a timeline, the kinematic graph is jogged to the solved transitional
				// joint positions and every pair is tested once, whatever the precision, with hits
				// attached to the motion's solved state.
				if (motion.Timeline == null)
				{
					kg?.Jog(motion.SolvedState.TransitionalKinematicState.JointPositions);
					foreach (var partA in GroupA)
					{
						cancel?.ThrowIfCancellationRequested();
						// Without a kinematic graph, the part's own world location is used
						// instead.
						MatrixFrame partALocation = kg?.LocateInWorld(partA) ?? partA.LocationInWorld();
						foreach (var partB in GroupB)
						{
							cancel?.ThrowIfCancellationRequested();
							// B's world frame expressed relative to A's, which is the form
							// RunTest's body queries take.
							MatrixFrame relativeTransformation = (kg?.LocateInWorld(partB) ?? partB.LocationInWorld()).RelativeTo(partALocation);
							if (RunTest(partA, partB, relativeTransformation))
							{
								Alert c = ReportCollision(partA, partB);
								collisions.Add(c);
								motion.SolvedState.Notifications.Add(c);
							}
						}
					}
				}
				else
				{
					// Holds the Representative hit for this motion only, since it is declared
					// afresh for each timed motion.
					Alert c = null;
					var sequenceSamples = motion.Timeline.TrajectorySamples;
					for (int ii = 0; ii < sequenceSamples.Length; ii++)
					{
						var ss = sequenceSamples[ii];
						// After a hit, later samples of this motion get that alert added without
						// any testing. Example: a hit at sample 3 of 10 marks samples 4 to 9 with
						// it, while the remaining pairs of sample 3 are still tested and a later
						// hit there replaces c.
						if (c != null)
						{
							ss.Notifications.Add(c);
							continue;
						}
						cancel?.ThrowIfCancellationRequested();
						kg?.Jog(ss.JointPositions);
						foreach (var partA in GroupA)
						{
							cancel?.ThrowIfCancellationRequested();
							MatrixFrame partALocation = kg?.LocateInWorld(partA) ?? partA.LocationInWorld();
							foreach (var partB in GroupB)
							{
								cancel?.ThrowIfCancellationRequested();
								MatrixFrame relativeTransformation = (kg?.LocateInWorld(partB) ?? partB.LocationInWorld()).RelativeTo(partALocation);
								if (RunTest(partA, partB, relativeTransformation))
								{
									Alert collision = ReportCollision(partA, partB);
									collisions.Add(collision);
									ss.Notifications.Add(collision);
									if (Precision == DiagnosisPrecision.Representative) c = collision;
								}
							}
						}
					}
				}
			}
			// Null signals that no pair collided in any motion.
			if (collisions.Count > 0) return new CollisionDiagnostic(Precision, collisions);
			return null;
		}

		/// <summary>
		/// Uses each part's current world location; reports maps each group A part to the group B
		/// parts it hit.
		/// </summary>
		public override Diagnostic DiagnoseState(IControllerState state, CancellationToken? cancel)
		{
			List<Alert> collisions = new List<Alert>();
			Dictionary<Part, List<Part>> reports = new Dictionary<Part, List<Part>>();
			Alert c = null;
			foreach (var partA in GroupA)
			{
				cancel?.ThrowIfCancellationRequested();
				List<Part> partners = new List<Part>();
				MatrixFrame partALocation = partA.LocationInWorld();
				foreach (var partB in GroupB)
				{
					// Once a Representative hit is found, the remaining parts of group B, for this
					// and every later group A part, are neither tested nor reported.
					if (c != null) break;
					cancel?.ThrowIfCancellationRequested();
					MatrixFrame relativeTransformation = partB.LocationInWorld().RelativeTo(partALocation);
					if (RunTest(partA, partB, relativeTransformation))
					{
						Alert collision = ReportCollision(partA, partB);
						if (Precision == DiagnosisPrecision.Representative) c = collision;
						collisions.Add(collision);
						partners.Add(partB);
					}
				}
				// A group A part gets an entry only when it hit at least one partner.
				if (partners.Count > 0) reports[partA] = partners;
			}
			if (collisions.Count > 0) return new CollisionDiagnostic(Precision, collisions, reports);
			return null;
		}

		/// <summary>
		/// Wraps one CollisionAlert in its own diagnostic whose map lists each part against the
		/// other in both directions. If a and b are the same part, the second indexer entry
		/// overwrites the first.
		/// </summary>
		private CollisionDiagnostic ReportCollision(Part a, Part b) => new CollisionDiagnostic(Precision, new List<Alert> { new CollisionAlert(a, b) },
			new Dictionary<Part, List<Part>> { [a] = new List<Part>() { b }, [b] = new List<Part>() { a } });

		/// <summary>
		/// Representative precision uses the approximate queries and every other precision the
		/// exact ones. With a threshold, the distance query gets Threshold as its bound and a pair
		/// hits when the result is at or below it. Example: a threshold of 5 mm and a distance of 3
		/// mm is a hit. Without a threshold, only intersection counts.
		/// </summary>
		private bool RunTest(Part partA, Part partB, MatrixFrame relativeTransformation)
		{
			partA.Body.EnsureAllTrees();
			partB.Body.EnsureAllTrees();
			switch (Precision)
			{
				case DiagnosisPrecision.Representative: return ThresholdEnabled ? partA.Body.ApproximateDistanceTo(partB.Body, Threshold, relativeTransformation) <= Threshold : partA.Body.ApproximateIntersects(partB.Body, relativeTransformation);
				default: return ThresholdEnabled ? partA.Body.DistanceTo(partB.Body, Threshold, relativeTransformation) <= Threshold : partA.Body.Intersects(partB.Body, relativeTransformation);
			}
		}
	}
}
