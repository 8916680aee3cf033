/*
 * Draws a motion action in the Rhino viewport: its target frame and constraint freedoms, the
 * programmed path while unsolved, and the sampled solved path with alert-coloured segments once
 * solved. Cache builds three layers in a fixed order: target planes, then the programmed trace,
 * then solved sample positions. Each layer is skipped when its completeness property already
 * holds, and a failing layer stops the later ones. ReferenceMoved either moves the cached geometry
 * by the reference's transform or clears it all, and the draw methods only read the cached fields.
 * TryRenderWireframe calls EnsureCache itself before drawing the progress at a given time, and
 * GetProperties copies the cache out as plain values.
 */
using RENDALOR.Alerts;
using RENDALOR.Motion.Discretization;
using RENDALOR.Motion.Settings;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Runtime.Converters;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.Display;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Procedures
{

	using Color = System.Drawing.Color;

	/// <summary>
	/// Visual for a MotionAction whose target may hang off a movable reference, so it registers
	/// with the mapper by that reference's id and reacts to its moves.
	/// </summary>
	[Visual(typeof(MotionAction))]
	public class MotionActionVisual : LocatedVisual<MotionAction>, IRhinoReferencedVisual, IRhinoActionVisual, IRhinoBlockingActionVisual
	{
		private double _normalizedOpacity;

		private const int FadingSteps = 30;

		/// <summary>
		/// Static and shared by every instance: DrawConstraints writes it just before the static
		/// DrawRotationFreedom reads it, so it only holds the radius of the frame being drawn at
		/// that moment.
		/// </summary>
		private static double _rotationFreedomRadius;

		#region PROPERTIES

		public IAction Action => Represented;

		public SimulationGraph SimulationGraph { get; protected set; }

		public override bool CanBeOptimized { get; protected set; }
		#endregion

		#region Ctor
		public MotionActionVisual() { }
		#endregion

		/// <summary>
		/// With a null visual every out value is null, default or Plane.Unset, and alertIntervals
		/// is an empty dictionary. The sample position dictionaries are copied into new lists, and
		/// the alert curves are grouped by notification level, keeping their order within each
		/// level.
		/// </summary>
		public static void GetProperties([Default(null)] MotionActionVisual visual,
			out MotionAction represented,
			out RENDALOR.Motion.Settings.Target target,
			out Plane reference,
			out Plane location,
			out List<Plane> wayPlanes,
			out Curve programmedTrace,
			out Point3d stop,
			out List<Sample> samples,
			out List<Sample> preBlendSamples,
			out List<Sample> nonBlendSamples,
			out List<Sample> postBlendSamples,
			out List<Point3d> absoluteSamplePositions,
			out List<Point3d> relativeSamplePositions,
			out List<Point3d> relativeSamplePositionsInWorld,
			out Plane relativeTargetInWorld,
			out Curve absoluteSolvedTrace,
			out Curve relativeSolvedTrace,
			out Curve relativeSolvedTraceInWorld,
			out Dictionary<AlertLevel, List<Curve>> alertIntervals)
		{
			represented = visual?.Represented;
			target = visual?.Target;
			// The reference plane is computed from the reference's current world location, not
			// taken from the cache.
			reference = visual?.Reference != null
				? Converter<RENDALOR.Spatial.MatrixFrame, Plane>.From(visual.Reference.LocationInWorld())
				: default(Plane);
			location = visual?.Location ?? default(Plane);
			wayPlanes = visual?.WayPlanes;
			programmedTrace = visual?.ProgrammedTrace;
			stop = visual?.StopPosition ?? default(Point3d);
			samples = visual?.Samples;
			preBlendSamples = visual?.PreBlendSamples;
			nonBlendSamples = visual?.NonBlendSamples;
			postBlendSamples = visual?.PostBlendSamples;
			absoluteSamplePositions = visual?.AbsoluteSamplePositions?.Values.ToList();
			relativeSamplePositions = visual?.RelativeSamplePositions?.Values.ToList();
			relativeSamplePositionsInWorld = visual?.RelativeSamplePositionsInWorld?.Values.ToList();
			// A missing relative target comes out as Plane.Unset rather than a zeroed plane, so
			// callers can test it with IsValid.
			relativeTargetInWorld = visual?.RelativeTargetInWorld ?? Plane.Unset;
			absoluteSolvedTrace = visual?.AbsoluteSolvedTrace;
			relativeSolvedTrace = visual?.RelativeSolvedTrace;
			relativeSolvedTraceInWorld = visual?.RelativeSolvedTraceInWorld;

			alertIntervals = new Dictionary<AlertLevel, List<Curve>>();
			// No alert segments cached yet: the caller still gets an empty dictionary, never null.
			if (visual?.AlertIntervals == null) return;

			foreach (var segment in visual.AlertIntervals)
			{
				// The first segment of a level creates its list; later segments of the same level
				// are appended to it.
				if (!alertIntervals.TryGetValue(segment.NotificationLevel, out var curves))
				{
					alertIntervals[segment.NotificationLevel] = curves = new List<Curve>();
				}
				curves.Add(segment.Curve);
			}
		}

		#region Mapping
		/// <summary>
		/// A successful mapping also registers this visual under its reference's GUID, so the
		/// reference's visual can be found from it later. The mapper must be a RhinoVisualMapper or
		/// the cast throws.
		/// </summary>
		public override bool TrySetRepresentedObject(IVisualMapper mapper, MotionAction represented)
		{
			var set = base.TrySetRepresentedObject(mapper, represented);

			if (set && Reference != null)
			{
				((RhinoVisualMapper)mapper).ReferencedVisuals
					.Add(Reference.Identity.GUID,this);
			}

			return set;
		}

		/// <summary>
		/// CacheProgrammedTrace needs the graph to find the previous motion, so this has to run
		/// before a trace can be generated from target locations.
		/// </summary>
		public void SetProcedure(RENDALOR.Procedures.Procedure procedure)
		{
			SimulationGraph = procedure.SimulationGraph;
		}

		public override bool FinalizeRemoval()
		{
			VisualHelpers.FinalizeReferencedVisualRemoval(this);

			return base.FinalizeRemoval();
		}
		#endregion

		#region Cache management
		/// <summary>
		/// Prefers the target rebuilt from the solved programmed kinematic state and falls back to
		/// the programmed settings target; it is null when neither exists.
		/// </summary>
		protected RENDALOR.Motion.Settings.Target Target => (Represented.SolvedState?.ProgrammedKinematicState?.ToTarget() ?? Represented.Settings?.Target);

		/// <summary>
		/// Null as soon as the target, its frame, its cartesian frame or the host is missing.
		/// </summary>
		public RENDALOR.Objects.Reference Reference => Target?.Frame?.CartesianFrame?.Host;

		public override Plane Location { get; protected set; }

		protected List<Plane> WayPlanes { get; set; }

		protected bool HasWayPlanes => WayPlanes?.Count > 0;

		protected Curve ProgrammedTrace { get; set; }

		protected Point3d? StopPosition { get; set; }

		protected bool HasDisplacement { get; set; } = true;

		/// <summary>
		/// Complete when Location was set and, if way planes exist, none of them is a zeroed plane.
		/// </summary>
		protected bool IsTargetCacheComplete => Location != default &&
											   (!HasWayPlanes || (WayPlanes.Count > 0 && WayPlanes.All(wp => wp != default)));

		protected bool IsProgrammedMotionCacheComplete
									=> IsTargetCacheComplete &&
									   IsProgrammedTraceGenerated &&
									   ProgrammedTrace != null;
		protected bool IsProgrammedTraceGenerated
		{
			get;
			set;
		}

		/// <summary>
		/// Builds a new list on each read, and is null when there is no timeline.
		/// </summary>
		protected List<Sample> Samples
			=> Represented?.Timeline?.TrajectorySamples.ToList();

		/// <summary>
		/// The three blend lists split the samples by parameter; CacheSampledTrace fills them and
		/// ClearSolvedMotionCache empties them.
		/// </summary>
		protected List<Sample> PreBlendSamples { get; } = new List<Sample>();

		protected List<Sample> NonBlendSamples { get; } = new List<Sample>();

		internal List<Sample> PostBlendSamples { get; } = new List<Sample>();

		protected Dictionary<Sample, Point3d> AbsoluteSamplePositions { get; } = new Dictionary<Sample, Point3d>();

		protected Dictionary<Sample, Point3d> RelativeSamplePositions { get; } = new Dictionary<Sample, Point3d>();

		/// <summary>
		/// The relative position placed on the reference plane in world space, or the absolute
		/// position when no transform to world applies.
		/// </summary>
		protected Dictionary<Sample, Point3d> RelativeSamplePositionsInWorld { get; } = new Dictionary<Sample, Point3d>();
		
		protected Plane? RelativeTargetInWorld { get; set; }

		protected Curve AbsoluteSolvedTrace { get; set; }

		protected Curve RelativeSolvedTrace { get; set; }

		protected Curve RelativeSolvedTraceInWorld { get; set; }

		protected List<TraceSegment> AlertIntervals { get; set; }

		/// <summary>
		/// True when there is nothing to cache: unsolved, no timeline, or a solved path that does
		/// not move. Otherwise it needs both the world target and the world trace.
		/// </summary>
		protected bool IsSolvedMotionCacheComplete => !Represented.IsSolved ||
													  Represented.Timeline == null ||
													  !HasDisplacement ||
													  (RelativeTargetInWorld != null && RelativeSolvedTraceInWorld != null);

		/// <summary>
		/// Location is left as it is, and with WayPlanes null IsTargetCacheComplete then depends on
		/// Location alone. HasDisplacement goes back to true so the solved layer counts as needed
		/// again.
		/// </summary>
		protected void ClearProgrammedMotionCache()
		{
			WayPlanes = null;
			ProgrammedTrace = null;
			IsProgrammedTraceGenerated = false;
			HasDisplacement = true;
			StopPosition = null;
		}

		/// <summary>
		/// Three cases. With waypoints, each waypoint becomes a world plane and the target frame
		/// gives Location. A resolver target without a cartesian frame succeeds without setting
		/// Location. Any other target needs a cartesian frame. A converted plane equal to default
		/// marks the step as failed.
		/// </summary>
		private bool CacheTarget()
		{
			var cacheCompletedSuccesfully = true;

			WayPlanes = null;
			if (Target.Waypoints?.Count > 0)
			{
				WayPlanes = Target.Waypoints
									   .Select(waypoint => Converter<RENDALOR.Spatial.MatrixFrame, Plane>.From(waypoint.CartesianFrame.LocationInWorld()))
									   .ToList();
				// Waypoints.Count > 0 here, so this stays true unless the Select produced an empty
				// list.
				cacheCompletedSuccesfully &= HasWayPlanes;

				if (Target.Frame?.CartesianFrame == null) return false;

				Location = Converter<RENDALOR.Spatial.MatrixFrame, Plane>.From(Target.Frame.CartesianFrame.LocationInWorld());
				cacheCompletedSuccesfully &= Location != default;
			}
			else if (Target is RENDALOR.Motion.Settings.Kinematics.TargetResolver && Target.Frame?.CartesianFrame == null)
			{
				// - A resolver without a cartesian frame cannot be located
				return true;
			}
			else
			{
				if (Target.Frame.CartesianFrame == null) return false;

				Location = Converter<RENDALOR.Spatial.MatrixFrame, Plane>.From(Target.Frame.CartesianFrame.LocationInWorld());
				cacheCompletedSuccesfully &= Location != default;
			}

			return cacheCompletedSuccesfully;
		}

		/// <summary>
		/// Either converts the action's own geometry primitive, or builds a path from the previous
		/// motion's target through the way planes to Location. The domain is then normalized to
		/// 0..1, so TraceSegment parameters can be evaluated on it in DrawAlertRanges.
		/// </summary>
		private bool CacheProgrammedTrace()
		{
			// An earlier generated trace is reused only when the action has no geometry of its
			// own.
			if (IsProgrammedTraceGenerated && Represented.Geometry?.Primitive == null && ProgrammedTrace != null) return true;

			if (Represented.Geometry?.Primitive != null)
			{
				ProgrammedTrace = Converter<ISectionGeometry, Curve>.From(Represented.Geometry.Primitive);

				// - Limitation Joint splines do not have a cartesian geometry
				if (!(Represented.Geometry.Primitive is RENDALOR.Motion.Geometry.IJointSpline))
				{
					// Uses the solved settings' target host, not the Target property, to place the
					// primitive in world space. Joint splines and world hosts are left
					// untransformed.
					var reference = Represented.SolvedSettings.Target.Frame?.CartesianFrame?.Host;

					// - Location of the reference is in world coordinates.
					if (reference != null && !reference.IsWorld)
					{
						ProgrammedTrace.Transform(Converter<RENDALOR.Spatial.MatrixFrame, Transform>.From(reference.LocationInWorld()));
					}
				}

				// Marks the trace as coming from geometry, not generated. TransformProgrammedCache
				// then leaves it in place, and DrawUnsolvedTrace draws it as a full curve.
				IsProgrammedTraceGenerated = false;
			}

			if (ProgrammedTrace == null)
			{
				// The trace starts at the last known world location prior to this motion.
				var previousMotion = SimulationGraph.GetPrevious<MotionAction>(Represented);
				// The first motion in the graph has no predecessor, so no trace can be generated
				// and the programmed layer fails.
				if (previousMotion == null) return false;

				var previousLocation = Converter<RENDALOR.Spatial.MatrixFrame, Plane>.From(previousMotion.Settings.Target.Frame?.CartesianFrame?.LocationInWorld());
				// A zeroed plane at either end means a location is missing, and no trace is built.
				if (previousLocation == default || Location == default) return false;

				if (HasWayPlanes)
				{
					if (WayPlanes.Count == 1)
					{
						var wayFrame = WayPlanes[0];
						// Arc through start, single waypoint and end; RhinoCommon gives an invalid
						// arc when the three points are collinear or coincide, which falls back to
						// a straight line.
						var arc = new Arc(previousLocation.Origin, wayFrame.Origin, Location.Origin);
					
						if (arc.IsValid)
						{
							ProgrammedTrace = new ArcCurve(arc);
						}
						else
						{
							ProgrammedTrace = new LineCurve(previousLocation.Origin, Location.Origin);
						}
					}
					else
					{
						// Capacity covers the start, every waypoint and the end; for example, 2
						// way planes give 4 points.
						List<Point3d> tracePoints = new List<Point3d>(WayPlanes.Count + 2) { previousLocation.Origin };

						tracePoints.AddRange(WayPlanes.Select(p => p.Origin));
						tracePoints.Add(Location.Origin);

						// Degree-3 interpolation through all points, so the curve passes through
						// every waypoint origin.
						ProgrammedTrace = Curve.CreateInterpolatedCurve(tracePoints, 3);
					}
				}
				else
				{
					ProgrammedTrace = new LineCurve(previousLocation.Origin, Location.Origin);
				}

				IsProgrammedTraceGenerated = ProgrammedTrace != null;

				if (ProgrammedTrace == null) return false;
			}

			RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers.CurveHelpers.Normalize(ProgrammedTrace, 0, 1);

			// With zeroed blend settings the motion stops exactly at the trace end, which
			// DrawTarget marks with a circle.
			if (Represented.Settings.BlendSettings.IsZeroed)
			{
				StopPosition = ProgrammedTrace.PointAtEnd;
			}

			return true;
		}
		
		/// <summary>
		/// Plane is a struct, so each plane is copied, transformed and written back. Only a
		/// generated trace is moved; a trace converted from geometry keeps its place.
		/// </summary>
		private void TransformProgrammedCache(Transform toNewReferenceLocation)
		{

			// LOCATION
			var transformedLocation = Location;
			transformedLocation.Transform(toNewReferenceLocation);
			Location = transformedLocation;

			// WAYPOINTS
			if (HasWayPlanes)
				for (var i = 0; i < WayPlanes.Count; i++)
				{
					var waypoint = WayPlanes[i];
					waypoint.Transform(toNewReferenceLocation);
					WayPlanes[i] = waypoint;
				}

			// PROGRAMMED TRACE
			if (IsProgrammedTraceGenerated)
			{
				ProgrammedTrace?.Transform(toNewReferenceLocation);
			}


		}
		#endregion

		#region SOLVED STATE
		public Units.Time.Time Duration => (Units.Time.Time)Represented.Duration;

		/// <summary>
		/// Clears the solved layer only; the programmed trace and the target planes stay.
		/// </summary>
		protected void ClearSolvedMotionCache()
		{
			AbsoluteSolvedTrace = null;
			RelativeTargetInWorld = null;
			RelativeSolvedTrace = null;
			RelativeSolvedTraceInWorld = null;
			AlertIntervals = null;


			AbsoluteSamplePositions.Clear();
			
			RelativeSamplePositions.Clear();
			RelativeSamplePositionsInWorld.Clear();
			
			PreBlendSamples.Clear();
			NonBlendSamples.Clear();
			PostBlendSamples.Clear();
		}

		/// <summary>
		/// An existing world trace counts as done. Cache only calls this when the action is solved,
		/// has a timeline and HasDisplacement is true, because otherwise
		/// IsSolvedMotionCacheComplete already holds.
		/// </summary>
		private bool CacheSampledTrace()
		{
			if (RelativeSolvedTraceInWorld != null) return true;

			AbsoluteSamplePositions.Clear();
			RelativeSamplePositions.Clear();
			RelativeSamplePositionsInWorld.Clear();
			RelativeTargetInWorld = null;

			var samples = Samples;

			PreBlendSamples.Clear();
			NonBlendSamples.Clear();
			PostBlendSamples.Clear();

			// Samples are sorted by parameter. For example, with entry 0.2 and exit 0.8,
			// parameters 0.1, 0.5 and 0.9 go to pre, non and post. IncludesParameter counts the
			// ends, so 0.2 goes to pre.
			var entryParameter = Represented.Geometry.EntryStraightSectionPositionParameter;
			var preBlendInterval = new Interval(
				0,
				entryParameter);
			// A zero entry parameter means there is no pre-blend section, so samples at parameter
			// 0 are not put in the pre list.
			var hasPreBlendSection = entryParameter > 0;

			var exitParameter = Represented.Geometry.ExitStraightSectionPositionParameter;
			var postBlendInterval = new Interval(
				exitParameter,
				1);
			var hasPostBlendSection = exitParameter < 1;

			// Joint-space motions, or those without a reference, keep their absolute positions as
			// the world positions.
			var transformToWorld = Represented.Settings.Space != MotionSpace.Joint && Reference != null;
			var referencePlane = Reference != null
				? Converter<RENDALOR.Spatial.MatrixFrame, Plane>.From(Reference.LocationInWorld())
				: Plane.WorldXY;

			RelativeTargetInWorld = Converter<RENDALOR.Spatial.MatrixFrame, Plane>.From(Target.Frame.CartesianFrame.LocationInWorld());

			foreach (var sample in samples)
			{
				var absolutePosition = Converter<RENDALOR.Spatial.Vector3D, Point3d>.From(sample.SolvedPosition.Position);
				var relativePosition = Converter<RENDALOR.Spatial.Vector3D, Point3d>.From(sample.SolvedRelativePosition.Position);

				AbsoluteSamplePositions[sample] = absolutePosition;
				RelativeSamplePositions[sample] = relativePosition;
				// PointAt maps local coordinates onto the reference plane. For example, a plane at
				// (10,0,0) with world axes turns a relative (1,2,3) into (11,2,3).
				RelativeSamplePositionsInWorld[sample] = (transformToWorld ? referencePlane.PointAt(relativePosition.X, relativePosition.Y, relativePosition.Z) : absolutePosition);

				if (hasPreBlendSection && preBlendInterval.IncludesParameter(sample.Parameter))
				{
					PreBlendSamples.Add(sample);
				}
				else if (hasPostBlendSection && postBlendInterval.IncludesParameter(sample.Parameter))
				{
					PostBlendSamples.Add(sample);
				}
				else
				{
					NonBlendSamples.Add(sample);
				}
			}

			// Each trace is a polyline through the cached positions, reparameterized to 0..1 so
			// sample parameters can be used on it directly.
			AbsoluteSolvedTrace = new PolylineCurve(AbsoluteSamplePositions.Values);
			RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers.CurveHelpers.Normalize(AbsoluteSolvedTrace, 0, 1);


			RelativeSolvedTrace = new PolylineCurve(RelativeSamplePositions.Values);
			if (RelativeSolvedTrace.IsValid)
			{
				RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers.CurveHelpers.Normalize(RelativeSolvedTrace, 0, 1);
			}

			RelativeSolvedTraceInWorld = new PolylineCurve(RelativeSamplePositionsInWorld.Values);
			if (RelativeSolvedTraceInWorld.IsValid)
			{
				RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers.CurveHelpers.Normalize(RelativeSolvedTraceInWorld, 0, 1);
			}

			// A path shorter than the model's absolute tolerance, for example all samples at one
			// point, counts as not moving, and most solved drawing is then skipped.
			HasDisplacement = RelativeSolvedTraceInWorld.IsValid && RelativeSolvedTraceInWorld.GetLength() > RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;

			// If the amount of relative positions is equal to the amount of samples, the cache is complete
			return RelativeSamplePositions.Count == samples.Count;
		}

		/// <summary>
		/// The world target moves even when nothing is displaced. The sample positions, the world
		/// trace and the alert curves move only when a displaced world trace exists. The absolute
		/// and relative dictionaries are left in local terms.
		/// </summary>
		private void TransformSolvedCache(Transform toNewReferenceLocation)
		{
			// Transport the transformed target location from reference local to world
			var transportedTarget = RelativeTargetInWorld;
			if (transportedTarget != null)
			{
				var transformedTargetInWorld = transportedTarget.Value;
				transformedTargetInWorld.Transform(toNewReferenceLocation);

				RelativeTargetInWorld = transformedTargetInWorld;
			}

			if (!HasDisplacement) return;

			if (RelativeSolvedTraceInWorld == null) return;

			// Transport the sample positions and the solved trace from reference local to world
			foreach (var sample in RelativeSamplePositionsInWorld.ToList())
			{
				var transformedPosition = sample.Value;
				transformedPosition.Transform(toNewReferenceLocation);

				RelativeSamplePositionsInWorld[sample.Key] = transformedPosition;
			}

			RelativeSolvedTraceInWorld.Transform(toNewReferenceLocation);

			if (AlertIntervals == null || AlertIntervals.Count <= 0) return;

			// Alert curves are duplicates of the trace, so they need their own transform.
			foreach (var segment in AlertIntervals)
			{
				segment.Curve.Transform(toNewReferenceLocation);
			}
		}

		private void CacheAlerts()
		{
			if (!HasDisplacement) return;

			if (RelativeSolvedTraceInWorld != null)
			{
				SplitTraceByAlertLevels();
			}
		}

		/// <summary>
		/// Walks the timeline samples and closes a segment whenever the level changes, giving it
		/// the level of the sample before the change. For example, levels A,A,B,B at 0, 0.3, 0.6, 1
		/// give A on [0,0.3] and then, in the last step, B on [0.3,1]. A single sample gives no
		/// segment.
		/// </summary>
		private void SplitTraceByAlertLevels()
		{
			AlertIntervals = new List<TraceSegment>();

			var sampleIndex = 0;
			// Reads index 0, so the timeline must hold at least one sample.
			var startSample = Represented.Timeline.TrajectorySamples[sampleIndex];
			var currentSample = startSample;
			var nextIndex = 1;
			while (nextIndex < Represented.Timeline.TrajectorySamples.Length)
			{
				var nextSample = Represented.Timeline.TrajectorySamples[nextIndex];
				var isLast = nextIndex == Represented.Timeline.TrajectorySamples.Length - 1;

				if (currentSample.NotificationLevel != nextSample.NotificationLevel)
				{
					var from = startSample.Parameter;
					// When the changed sample is the final one, the segment runs to its parameter,
					// so the end of the trace is covered.
					var to = isLast ? nextSample.Parameter : currentSample.Parameter;

					// The full 0..1 range is duplicated as a whole instead of trimmed.
					var curve = from.Equals(0d) && to.Equals(1d)
						? RelativeSolvedTraceInWorld.DuplicateCurve()
						: RelativeSolvedTraceInWorld.DuplicateCurve().Trim(from, to);

					if (curve != null)
					{
						AlertIntervals.Add(new TraceSegment(
							currentSample.NotificationLevel,
							from,
							to,
							curve));
					}

					sampleIndex = nextIndex;
					// The next segment starts at the last sample of the old level, so neighbouring
					// segments share that parameter.
					startSample = currentSample;
				}

				currentSample = nextSample;

				nextIndex++;
			}


			// LAST
			if (!Equals(startSample, currentSample))
			{
				var from = sampleIndex == 0 ? 0d : startSample.Parameter;
				var to = currentSample.Parameter;

				var lastCurve = from.Equals(0d) && to.Equals(1d)
					? RelativeSolvedTraceInWorld.DuplicateCurve()
					: RelativeSolvedTraceInWorld.DuplicateCurve().Trim(from, to);

				if (lastCurve != null)
				{
					AlertIntervals.Add(new TraceSegment(
						currentSample.NotificationLevel,
						from,
						to,
						lastCurve));
				}
			}

		}
		#endregion

		#region CACHING PIPELINE
		/// <summary>
		/// Ignores moves of any other reference. A known transform moves the cache in place;
		/// without one, everything is cleared and rebuilt on the next cache pass.
		/// </summary>
		public virtual void ReferenceMoved(RENDALOR.Objects.Reference reference,
											Transform? toNewReferenceLocation)
		{
			if (!Equals(Reference, reference)) return;

			try
			{
				// While true, EnsureCache in visuals that depend on this one will not call back
				// into it. The finally resets it even when a transform throws.
				IsCacheUpdating = true;
				if (toNewReferenceLocation.HasValue)
				{
					TransformProgrammedCache(toNewReferenceLocation.Value);
					TransformSolvedCache(toNewReferenceLocation.Value);
				}
				else
				{
					// Without a known transformation the cache has to be rebuilt.
					ClearCache();
				}

			}
			finally
			{
				IsCacheUpdating = false;
			}
		}

		public override void ClearCache()
		{
			ClearProgrammedMotionCache();

			ClearSolvedMotionCache();

			base.ClearCache();
		}

		/// <summary>
		/// Before the base caching step, an unsolved-then-solved case with no displacement is
		/// forced to rebuild. An uncached reference visual is brought up to date first, so this
		/// visual reads the reference's current location.
		/// </summary>
		public override bool EnsureCache()
		{
			if (IsCached)
			{
				//Note: The latest input motion in a procedure would never get invalidated on editing a location in a referenced procedure.
				//	It therefore needs "manual" invalidation in order to cached with the new input reference location.
				if (Represented.IsSolved && !HasDisplacement && RelativeSolvedTraceInWorld != null)
				{
					IsCached = false;
				}
			}
			else if (Reference != null
					 && Mapper.TryGetVisual(Reference, out IVisual visual)
					 && visual is IRhinoLocatedVisual referencedVisual
					 && !referencedVisual.IsCached
					 && !referencedVisual.IsCacheUpdating)
			{
				referencedVisual.EnsureCache();
			}

			return base.EnsureCache();
		}

		/// <summary>
		/// The layers depend on each other in this order: target planes, programmed trace, solved
		/// samples. A failed target or programmed layer returns false without trying the later
		/// ones.
		/// </summary>
		public override bool Cache()
		{
			// Check what has already been chached
			var isTargetCacheComplete = IsTargetCacheComplete;
			var isProgrammedMotionCacheComplete = IsProgrammedMotionCacheComplete;
			var isSolvedMotionCacheComplete = IsSolvedMotionCacheComplete;

			// if already cached, return true 
			if (isTargetCacheComplete && isProgrammedMotionCacheComplete && isSolvedMotionCacheComplete) return true;

			// if not already complete, cache component targets
			if (!isTargetCacheComplete) isTargetCacheComplete = CacheTarget();

			// if unsolved component targets fails, dependent motion cacheing cannot be attempted, return false.
			if (!isTargetCacheComplete) return false;

			// if not already complete, cache programmed motion
			if (!isProgrammedMotionCacheComplete) isProgrammedMotionCacheComplete = CacheProgrammedTrace();

			if (!isProgrammedMotionCacheComplete) return false;

			// if not already complete, cache solved traces
			if (!isSolvedMotionCacheComplete) isSolvedMotionCacheComplete = CacheSampledTrace();

			// Alert segments are rebuilt from the current world trace on each pass that gets here
			// while solved.
			if (Represented.IsSolved)
			{
				CacheAlerts();
			}

			// Success when there is nothing solved to draw, or when the solved layer finished; the
			// single bar evaluates both sides.
			return (!Represented.IsSolved || !HasDisplacement) | isSolvedMotionCacheComplete;
		}
		#endregion

		#region DISPLAY PIPELINE
		/// <summary>
		/// The target is always drawn. When solved, samples (if enabled) and the solved trace are
		/// drawn only for a moving path, and then the alert ranges. When unsolved, the programmed
		/// trace is drawn.
		/// </summary>
		protected override void RenderWireframe(DisplayPipeline pipeline)
		{
			DrawTarget(pipeline);
			Color visualColor = IsSelected ? EmphasisColor : NeutralColor;

			if (Represented.IsSolved)
			{
				if (HasDisplacement)
				{
					if (RhinoDisplaySettings.Current.ShowSamples)
					{
						DrawSamples(pipeline);
					}
					DrawSolvedTrace(pipeline, visualColor);
				}

				DrawAlertRanges(pipeline);
			}
			else
			{
				DrawUnsolvedTrace(pipeline, visualColor);
			}
		}

		protected override void RenderMeshes(DisplayPipeline pipeline, DisplayMaterial material = null) { }

		public void TryRenderMeshes(DisplayPipeline pipeline, Units.Time.Time at) { }

		/// <summary>
		/// Draws progress at time at. Nothing is drawn before start or for a path that does not
		/// move, a finished execution shows the full trace at thickness 2, and otherwise the past
		/// part is drawn solid and the rest dotted.
		/// </summary>
		public virtual void TryRenderWireframe(DisplayPipeline pipeline , Units.Time.Time at)
		{
			if (!EnsureCache()) return;

			if (!Represented.IsSolved) return;

			if (Represented.Timeline == null) return;

			if (!HasDisplacement) return;

			// Motion has not started yet
			if (at <= (Units.Time.s)0d) return;

			int Thickness = 3; // Motion is in progress

			// completion styling
			if (Represented.IsExecutionComplete)
			{
				DrawSolvedTrace(pipeline, AccentColor, 2);
				return;
			}

			// progress visualization is always via accent color
			DrawSolvedTrace(pipeline, AccentColor, Thickness, at);
		}

		/// <summary>
		/// Colour and thickness come from the alert level once the solved level reaches Remark. The
		/// frame shown is the solved world target when it exists, otherwise Location.
		/// </summary>
		private void DrawTarget(DisplayPipeline pipeline)
		{
			Color color = IsSelected ? EmphasisColor : NeutralColor;
			int lineThickness = 1;
			var isAlerted = false;

			if (Represented.IsSolved)
			{
				var alert = Represented.NotificationLevel;
				if (alert >= AlertLevel.Remark)
				{
					color = VisualHelpers.GetColor(alert);
					lineThickness = (int)VisualHelpers.GetEmphasis(alert);
					isAlerted = true;
				}
			}

			// Stop circle radius is 1.5/50 of the frame size; for example, a frame size of 100
			// gives 3.
			if (StopPosition.HasValue && (isAlerted || StopPosition.Value != Point3d.Unset))
			{
				var stopSize = (GetFrameSize() * 1.5) / 50;
				VisualHelpers.DrawCircleTowardsScreen(pipeline, StopPosition.Value, stopSize, color, 4);
			}

			int frameThickness = IsSelected ? 2 : 1;

			var frameOfTarget = Represented.IsSolved && RelativeTargetInWorld.HasValue ? RelativeTargetInWorld.Value : Location;

			var frameSize = GetFrameSize();

			if (Represented.IsSolved)
			{
				VisualHelpers.DrawFrameAxes(pipeline, frameOfTarget, frameSize,
						frameThickness, frameThickness, frameThickness, XColor, YColor, ZColor, false);

				VisualHelpers.DrawCircleTowardsScreen(pipeline, frameOfTarget.Origin, 2, color, lineThickness);
			}
			else
			{
				// Location frame
				VisualHelpers.DrawFrameAxes(pipeline, frameOfTarget, frameSize,
				frameThickness, frameThickness, frameThickness,
				IsSelected ? color : XColor, IsSelected ? color : YColor, IsSelected ? color : ZColor, false);
			}

			DrawConstraints(pipeline);
		}

		/// <summary>
		/// Size is half the frame size and the rotation radius 0.7 of that; for example, a frame
		/// size of 100 gives 50 and 35. Each free rotation gets arcs in a plane moved along its
		/// axis by size and normal to it. Each free translation gets a dotted line.
		/// </summary>
		private void DrawConstraints(DisplayPipeline pipeline)
		{
			var constraints = Represented.Settings.KinematicSettings?.TargetConstraints;
			if (constraints == null) return;

			var freedom = constraints.AdditionalFreedom;
			if (freedom == null || !freedom.IsValid) return;

			var size = GetFrameSize() * 0.5;
			_rotationFreedomRadius = size * 0.7;

			var xRotate = false;
			var xTranslate = false;
			var yRotate = false;
			var yTranslate = false;
			var zRotate = false;
			var zTranslate = false;

			// A fixed orientation or position turns off all three axes of that kind, whatever
			// their own flags say.
			if (!freedom.IsOrientationFixed)
			{
				xRotate = !freedom.IsXRotationConstrained;
				yRotate = !freedom.IsYRotationConstrained;
				zRotate = !freedom.IsZRotationConstrained;
			}

			if (!freedom.IsPositionFixed)
			{
				xTranslate = !freedom.IsXTranslationConstrained;
				yTranslate = !freedom.IsYTranslationConstrained;
				zTranslate = !freedom.IsZTranslationConstrained;
			}

			if (xRotate)
			{
				DrawRotationFreedom(pipeline,
					new Plane(new Point3d(Location.Origin + (Location.XAxis * size)), Location.XAxis),
					freedom.XRotation, XColor);
			}

			if (yRotate)
			{
				DrawRotationFreedom(pipeline,
					new Plane(new Point3d(Location.Origin + (Location.YAxis * size)), Location.YAxis),
					freedom.YRotation, YColor);
			}

			if (zRotate)
			{
				DrawRotationFreedom(pipeline,
					new Plane(new Point3d(Location.Origin + (Location.ZAxis * size)), Location.ZAxis),
					freedom.ZRotation, ZColor);
			}

			if (xTranslate)
			{
				DrawTranslationFreedom(pipeline, Location, RENDALOR.Spatial.Axis.X, freedom.XTranslation);
			}

			if (yTranslate)
			{
				DrawTranslationFreedom(pipeline, Location, RENDALOR.Spatial.Axis.Y, freedom.YTranslation);
			}

			if (zTranslate)
			{
				DrawTranslationFreedom(pipeline, Location, RENDALOR.Spatial.Axis.Z, freedom.ZTranslation);
			}
		}

		/// <summary>
		/// The range is added to the world X, Y or Z coordinate of the frame origin, from min to
		/// max, after converting metres through the converter.
		/// </summary>
		private void DrawTranslationFreedom(DisplayPipeline pipeline, Plane frame, RENDALOR.Spatial.Axis axis, Units.UnitizedInterval<Units.Length.m> range)
		{
			var min = Converter<Units.Length.m, double>.From(range.Min);
			var max = Converter<Units.Length.m, double>.From(range.Max);

			var from = new Point3d(frame.Origin);
			var to = new Point3d(frame.Origin);

			Color color = default;

			switch (axis)
			{
				case RENDALOR.Spatial.Axis.X:
					from.X += min;
					to.X += max;
					color = XColor;
					break;
				case RENDALOR.Spatial.Axis.Y:
					from.Y += min;
					to.Y += max;
					color = YColor;
					break;
				case RENDALOR.Spatial.Axis.Z:
					from.Z += min;
					to.Z += max;
					color = ZColor;
					break;
			}

			pipeline.DrawDottedLine(from, to, color);
		}

		/// <summary>
		/// The angle interval comes straight from the range values in radians. The inner arc has
		/// half the radius and thickness 1×, the outer arc thickness 2×. The DPI factor is
		/// truncated first, so 1.5 gives 1 and 2.
		/// </summary>
		private static void DrawRotationFreedom(DisplayPipeline pipeline, Plane frame, Units.UnitizedInterval<Units.Angle.rad> range, Color color)
		{
			var actual = new Interval(range.Min.Value, range.Max.Value);

			var innerArc = new Arc(new Circle(frame, _rotationFreedomRadius / 2), actual);
			var outerArc = new Arc(new Circle(frame, _rotationFreedomRadius), actual);

			pipeline.DrawArc(innerArc, color, (int)RhinoDisplaySettings.DpiScaling);
			pipeline.DrawArc(outerArc, color, (int)RhinoDisplaySettings.DpiScaling * 2);
		}

		private void DrawUnsolvedTrace(DisplayPipeline pipeline, Color color, int thickness = 1)
		{
			if (ProgrammedTrace == null) return;

			if (!ProgrammedTrace.IsValid) return;

			// A generated joint space trace is only an approximation of the actual path.
			if (!IsProgrammedTraceGenerated || Represented.Settings.Space != MotionSpace.Joint)
			{
				pipeline.DrawCurve(
					ProgrammedTrace,
					color,
					(int)(RhinoDisplaySettings.DpiScaling * thickness));
			}
			else
			{
				pipeline.DrawDottedLine(ProgrammedTrace.PointAtStart, ProgrammedTrace.PointAtEnd, color);
			}

			if ((Represented.SolvedSettings?.BlendSettings ?? Represented.Settings.BlendSettings) == null) return;

			// A positive position blend is shown as a faint circle of that radius in the target
			// plane.
			if (Represented.Settings.BlendSettings.PositionBlend > (Units.Length.m)0d)
			{
				pipeline.DrawCircle(new Circle(Location, Converter<Units.Length.Length, double>.From(Represented.Settings.BlendSettings.PositionBlend)), FaintColor, 1);
			}
		}

		/// <summary>
		/// Without a time, draws the whole world trace. With a time, the sample at the time since
		/// start is located on the trace by closest point, and the trace is split there. The past
		/// part is drawn solid, and the remaining part is reversed and drawn dotted.
		/// </summary>
		private void DrawSolvedTrace(DisplayPipeline pipeline, Color color, int thickness = 1, Units.Time.Time at = null)
		{
			if (!HasDisplacement) return;

			if (RelativeSolvedTraceInWorld == null || !RelativeSolvedTraceInWorld.IsValid) return;

			var timeAt = (at != null ? at.Value - Represented.StartTime.Value : Represented.Duration);

			if (at == null)
			{
				pipeline.DrawCurve(
					RelativeSolvedTraceInWorld,
					color,
					(int)(RhinoDisplaySettings.DpiScaling * thickness));
				return;
			}

			// At or after the motion's duration, nothing is drawn.
			if (!(timeAt < Represented.Duration)) return;

			_normalizedOpacity = 1;
			var sample = Represented.Timeline.SampleAt(timeAt);

			if (sample == null) return;

			var sampleLocation = Converter<RENDALOR.Spatial.Vector3D, Point3d>.From(sample.SolvedPosition.Position);

			RelativeSolvedTraceInWorld.ClosestPoint(sampleLocation, out var parameter);

			var segments = RelativeSolvedTraceInWorld.Split(parameter);

			if (segments == null) return;

			var past = segments[0];

			if (past != null && past.IsValid)
			{
				pipeline.DrawCurve(
					past,
					AccentColor,
					(int)RhinoDisplaySettings.DpiScaling * thickness);
			}

			var future = segments[1];

			if (future == null || !future.IsValid) return;

			future.Reverse();

			// About one division per 0.01 m of remaining length, converted through the converter,
			// rounded and at least 1.
			var numberOfSubdivisions = (int)System.Math.Round(future.GetLength() / Converter<Units.Length.m, double>.From((Units.Length.m)0.01));

			if (numberOfSubdivisions < 1)
			{
				numberOfSubdivisions = 1;
			}

			// Division is only needed when the remaining curve is not already a polyline.
			if (!future.TryGetPolyline(out var polyline))
			{
				future.DivideByCount(numberOfSubdivisions, true, out var subSegments);
				polyline = new Polyline(subSegments);
			}

			pipeline.DrawDottedPolyline(
				((Rhino.Collections.RhinoList<Point3d>)polyline).ToArray(),
				AccentColor,
				polyline.IsClosed);
		}

		/// <summary>
		/// Circle size is a hundredth of the frame size. Below Remark on the timeline, a single
		/// neutral colour is used; alerted but unselected, a single emphasis colour; selected, one
		/// colour per sample taken from that sample's own level.
		/// </summary>
		private void DrawSamples(DisplayPipeline pipeline)
		{
			if (RelativeSamplePositionsInWorld == null) return;

			var frameSize = GetFrameSize();
			var size = (frameSize / 100);

			if (RelativeSamplePositionsInWorld.Count < 1) return;

			List<Color> colors;
			if (Represented.Timeline.NotificationLevel < AlertLevel.Remark)
			{
				colors = new List<Color>() { NeutralColor };
			}
			else if (!IsSelected)
			{
				colors = new List<Color>() { EmphasisColor };
			}
			else
			{
				colors = new List<Color>(RelativeSamplePositionsInWorld.Count);
				foreach (var sample in RelativeSamplePositionsInWorld.Keys)
				{
					// Geometry and notification has highest priority
					colors.Add(sample.NotificationLevel < AlertLevel.Remark ?
								NeutralColor :
								VisualHelpers.GetColor(sample.NotificationLevel));
				}

			}


			VisualHelpers.DrawCirclesTowardsScreen(pipeline, RelativeSamplePositionsInWorld.Values.ToList(), size, colors, 2);
		}

		/// <summary>
		/// Only segments at Remark or above are drawn, with colour and thickness from their level.
		/// An arrow joins the programmed trace at the segment's mid parameter to the solved
		/// midpoint. A segment that ends at parameter 1 also gets an arrow from the target origin
		/// to its end.
		/// </summary>
		private void DrawAlertRanges(DisplayPipeline pipeline)
		{
			if (!Represented.IsSolved) return;

			if (AlertIntervals == null) return;
			var target = RelativeTargetInWorld;

			foreach (var sectionRange in AlertIntervals)
			{
				if (sectionRange.NotificationLevel < AlertLevel.Remark) continue;

				Color color = VisualHelpers.GetColor(sectionRange.NotificationLevel);

				int thickness = (int)(RhinoDisplaySettings.DpiScaling *
					(int)VisualHelpers.GetEmphasis(sectionRange.NotificationLevel));

				pipeline.DrawCurve(sectionRange.Curve, color, thickness);

				var midPoint = sectionRange.Curve.PointAt(sectionRange.Curve.Domain.Mid);
				var midParameter = sectionRange.MidParameter;

				// When the mid parameter equals the end parameter the segment has no length, so
				// the arrow is skipped.
				if (ProgrammedTrace != null && !MathNet.Numerics.Precision.AlmostEqual(midParameter, sectionRange.EndParameter))
				{
					var programmedPoint = ProgrammedTrace.PointAt(midParameter);

					DrawAlertArrow(pipeline, midPoint, programmedPoint, color);
				}

				if (MathNet.Numerics.Precision.AlmostEqual(sectionRange.EndParameter, 1) && target.HasValue)
				{
					DrawAlertArrow(pipeline, sectionRange.Curve.PointAtEnd, target.Value.Origin, color);
				}
			}
		}

		private void DrawAlertArrow(DisplayPipeline pipeline, Point3d from, Point3d to, Color color)
		{
			// Points closer than the converted 0.005 m get no arrow. The line runs from the second
			// point to the first.
			if (to.DistanceTo(from) <= Converter<Units.Length.m, double>.From((Units.Length.m)0.005)) return;

			pipeline.DrawArrow(new Line(to,from), color, 
				RhinoDisplaySettings.DpiScaling * 15, 0);
		}

		#endregion
	}
}
