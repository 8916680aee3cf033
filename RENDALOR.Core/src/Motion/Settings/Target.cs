/*
 * Defines a motion target: an end frame, optional waypoint frames, an optional joint configuration
 * and a closest-equivalent flag, with change notification on each settable property. Static
 * methods carry function attributes and build, filter, transform, read and edit targets; they
 * clone, construct or mutate instances and hand them back through out parameters. Transformations,
 * alignment and flipping apply to every waypoint first and then to the end frame. Equality
 * compares identity, waypoint content, end frame and configuration, and the hash code is built
 * from the same members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using RENDALOR.Alerts;
using RENDALOR.Extensibility;
using RENDALOR.Helpers;
using RENDALOR.Motion.Validation;
using RENDALOR.Numerics;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Resources;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using RENDALOR.Units;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;

namespace RENDALOR.Motion.Settings
{
	[DataContract]
	public partial class Target : Extensible, IEquatable<Target>, ICloneable<Target>
	{
		/// <summary>
		/// Shared set identifier that puts the current CartesianTarget overload and the two
		/// obsolete ones into one function set.
		/// </summary>
		private const String TargetFromFrame = "12467dec-a834-4099-91f5-1e14467eb706";
		/// <summary>
		/// Public suite identifier that the Transform and FlipToAlign functions below both
		/// reference.
		/// </summary>
		public const String TransformTarget = "{32A226CB-45CA-447D-A5F8-3184954D3FF8}";

		/// <summary>
		/// Empty fallback so the loops in Transform, AlignAxis and FlipToAlign can run when
		/// Waypoints is null.
		/// </summary>
		private static readonly IEnumerable<CompositeFrame> _noWp = Enumerable.Empty<CompositeFrame>();

		private List<CompositeFrame> _waypoints;
		private CompositeFrame _frame;
		private JointPositions _configuration;
		private Boolean _useClosestEquivalentJointPositions;

		#region Functions

		/// <summary>
		/// Forwards to the waypoint overload with no waypoints, so both overloads share the alias
		/// and count rules.
		/// </summary>
		[FunctionCategory("2c1ace9f-a7b3-4e68-8345-72af3bb9df29")]
		[Function("{A3044E9A-144C-4CF3-8D59-FFD96AB68080}", "Target", "Target")]
		[FunctionSuite("{368CCE5F-D7E8-4A40-B53A-6AE623149F0C}", "Target", "Target", "Creates motion targets.", -1, "Target")]
		[FunctionSubcategory("cea176e0-4c43-45f7-ae14-63ab6f79009a")]
		[FunctionSet(TargetFromFrame, "From Frame", "Target", "Creates motion targets from frames.", 0)]
		public static void CartesianTarget([Default(null)] List<string> alias, List<MatrixFrame> frame, [Default(null)] Reference reference, [Default(true)] bool inWorld, [Rendered] out Target[] target) =>
			CartesianTarget(alias, frame, null, reference, inWorld, out target);

		/// <summary>
		/// Builds one target per frame, in parallel, with an optional matching waypoint for each; a
		/// null or empty frame list yields a null array rather than an error.
		/// </summary>
		public static void CartesianTarget([Default(null)] List<string> alias, List<MatrixFrame> frame, List<MatrixFrame> waypoint, [Default(null)] Reference reference, [Default(true)] bool inWorld, [Rendered] out Target[] target)
		{
			// A missing or empty alias list becomes the single base alias "Target", which the
			// expansion below then numbers.
			if (alias == null || alias.Count < 1) alias = new List<string>() { "Target" };

			if (frame == null || frame.Count < 1)
			{
				target = null;
				return;
			}

			// When there are fewer aliases than frames, only the first alias is kept and numbered
			// by index: alias ["A"] with 3 frames becomes A0, A1, A2. More aliases than frames are
			// not trimmed and fail the check below.
			if (alias.Count < frame.Count)
			{
				String _a = alias[0];
				alias = new List<string>(frame.Count);
				for(Int32 i_f = 0; i_f < frame.Count; i_f++)
				{
					alias.Add(_a + i_f.ToString());
				}
			}

			if (alias.Count != frame.Count)
				throw new ArgumentConflictAlert(AlertTopics.Argument, AlertLevel.Error, $"Alias count mismatch.", $"There must be a single alias per target or none specified. Currently there are {alias.Count} aliases for {frame.Count} targets.");

			// Waypoints are optional, but when given they must pair one-to-one with frames by
			// index.
			if (waypoint != null && waypoint.Count != frame.Count)
				throw new ArgumentConflictAlert(AlertTopics.Argument, AlertLevel.Error, $"Waypoint count mismatch.", $"There must be a single waypoint per target or none specified. Currently there are {waypoint.Count} waypoints for {frame.Count} targets.");

			var result = new Target[frame.Count];

			// Each iteration writes only its own slot of the result array, so no locking is
			// needed; a null frame leaves its slot null.
			Parallel.For(0, frame.Count, nFrame =>
			{
				string _a = alias[nFrame];
				var _f = frame[nFrame];
				if (_f == null)
					return;

				var _fr = new CompositeFrame(new ReferencedFrame(reference, _f, inWorld), _a);

				var _wp = waypoint?[nFrame];
				if (_wp != null)
				{
					// The waypoint shares the reference and inWorld flag of its frame and takes
					// the frame alias with a "_Waypoint" suffix.
					var _wpr = new CompositeFrame(new ReferencedFrame(reference, _wp, inWorld), _a + "_Waypoint");
					result[nFrame] = new Target(new List<CompositeFrame> { _wpr }, _fr, _a);
				}
				else
					result[nFrame] = new Target(_fr, _a);
			});

			target = result;
		}

		/// <summary>
		/// Wraps the single alias in a list, so with several frames it is numbered by index as in
		/// the list overload.
		/// </summary>
		[Obsolete]
		[Function("{49DA9357-D0D2-46FC-AB95-0B52C9357E5A}", "Target", "Target")]
		[FunctionSet(TargetFromFrame)]
		public static void CartesianTarget([Default(null)] String alias, List<MatrixFrame> frame, [Default(null)] Reference reference, [Default(true)] Boolean inWorld, [Rendered] out Target[] target) =>
			CartesianTarget(new List<String>() { alias }, frame, reference, inWorld, out target);

		/// <summary>
		/// Single-frame form that reuses the cached instance passed by ref: the first call creates
		/// a target, later calls replace its frame and alias in place and return the same object.
		/// </summary>
		[Obsolete]
		[Function("{CB830E01-EC48-45F8-833D-4014B91874B0}", "Target", "Target", "", 1)]
		[FunctionSet(TargetFromFrame)]
		public static void CartesianTarget([Hidden, Cached] ref Target instance, [Default(null)] String alias, MatrixFrame frame, [Default(null)] Reference reference, [Rendered] out Target target)
		{
			CompositeFrame _ws = null;

			// A reference other than the object-graph root gets the frame re-expressed relative to
			// that reference's world location; otherwise the frame is wrapped without a host.
			if (reference != null && reference != Session.Current.ObjectGraph.Root)
			{
				var _frame = new ReferencedFrame(reference, frame.RelativeTo(reference.LocationInWorld()), false);
				_ws = new CompositeFrame(_frame, alias);
			}
			else
			{
				var _frame = new ReferencedFrame(frame);
				_ws = new CompositeFrame(_frame, alias);
			}

			if (instance == null)
				instance = new Target(_ws, alias);
			else
			{
				instance.Frame = _ws;
				instance.Identity.Alias = alias;
			}

			target = instance;
		}

		/// <summary>
		/// Thins a target list by distance and rotation from the last kept target; the mask holds
		/// one flag per input, in input order, true where the target was kept.
		/// </summary>
		[Function("{03457931-1A16-4D84-96CD-385D637BBC3D}", "Target Filter", "Filter")]
		[FunctionSuite("{11B7DFF1-1257-40B0-BA4A-74DDEFCF0C4E}", "Target Filter", "Filter", "Filters a set of targets.", -1, "Target Filter")]
		[FunctionSubcategory("cea176e0-4c43-45f7-ae14-63ab6f79009a")]
		[FunctionCategory("2c1ace9f-a7b3-4e68-8345-72af3bb9df29")]
		public static void Filter(List<Target> target, [Default(0.01)] Length position, [Default(0.0)] Angle orientation, out List<Target> remaining, out List<Target> discarded, out List<Boolean> mask)
		{
			// Negative tolerances are taken by absolute value, and a zero tolerance switches that
			// test off, so the default 0.0 orientation means only position is checked.
			var _positionTolerance = (Metre)Math.Abs(position.ToDouble());
			var _checkPos = _positionTolerance > 0.0;

			var _orientationTolerance = (rad)Math.Abs(orientation.ToDouble());
			var _checkRot = _orientationTolerance > 0.0;

			if (target.Count < 1)
			{
				remaining = new List<Target>();
				discarded = new List<Target>();
				mask = new List<Boolean>();
				return;
			}

			Target _last = null;
			Target _current = target[0];

			discarded = new List<Target>(target.Count);
			mask = new List<Boolean>(target.Count);
			remaining = new List<Target>(target.Count);

			MatrixFrame _lastPos = null;
			var _filteredTargets = new HashSet<Target>();
			// A lone target is always a candidate. Otherwise target i is a candidate when it has
			// waypoints; when it has none, target i and target i-1 both become candidates.
			if (target.Count == 1)
				_filteredTargets.Add(_current);
			for (var i = 1; i < target.Count; i++)
			{
				_current = target[i];
				var _waypointCount = _current.Waypoints?.Count;
				// Waypoints?.Count is a nullable int, so a null waypoint list compares false here
				// and is handled like an empty one.
				if (_waypointCount > 0)
				{
					_filteredTargets.Add(_current);
					continue;
				}

				_last = target[i - 1];
				_filteredTargets.Add(_last);
				_filteredTargets.Add(_current);
			}

			foreach (var t in target)
			{
				// Targets that never became candidates go straight to discarded with a false mask
				// entry.
				if (_filteredTargets.Contains(t))
				{
					// The first candidate is always kept and becomes the reference pose for the
					// comparisons that follow.
					if (_lastPos == null)
					{
						_lastPos = t.Frame.CartesianFrame.LocationInWorld();

						remaining.Add(t);
						mask.Add(true);
						continue;
					}

					var _lastPosition = _lastPos.Position;
					var _position = t.Frame.CartesianFrame.LocationInWorld().Position;

					// A target passes a check when that check is off or its distance from the last
					// kept pose is at least the tolerance. With 0.01 m, a move of 0.005 m fails
					// and 0.02 m passes.
					var _checkT = !_checkPos || !(_lastPosition.DistanceTo(_position) < _positionTolerance);
					var _lastRotation = new Quaternion(_lastPos.Rotation);
					var _rotation = new Quaternion(t.Frame.CartesianFrame.LocationInWorld().Rotation);

					var _checkR = !_checkRot || !(_lastRotation.DistanceTo(_rotation) < _orientationTolerance);

					// Both checks must pass. Only a kept target moves the reference pose, so a run
					// of small steps is measured against the last kept target, not the previous
					// input.
					if (_checkT && _checkR)
					{
						remaining.Add(t);
						_lastPos = t.Frame.CartesianFrame.LocationInWorld();
					}
					else
						discarded.Add(t);

					mask.Add(_checkT && _checkR);
				}
				else
				{
					discarded.Add(t);
					mask.Add(false);
				}
			}
		}

		/// <summary>
		/// Returns a transformed clone and leaves the input untouched; a null input gives a null
		/// output.
		/// </summary>
		[Function("{18DDAB0C-9020-43B0-9ABC-F325C16D22A9}", "Transform", "Transform")]
		[FunctionSuite(TransformTarget)]
		[FunctionSet("890a29c5-9670-41c5-a8f2-8403fa3f827a", "Free Transformation", "Transform", "Transforms the target from explicit offsets.", 4)]
		public static void Transform([Signature("Target", "Target")] Target instance, [Default(null)] String alias, [Default(0.0)] Length x, [Default(0.0)] Length y, [Default(0.0)] Length z, [Default(0.0)] Angle rX, [Default(0.0)] Angle rY, [Default(0.0)] Angle rZ, [Default(null)] MatrixFrame reference, [Rendered] out Target target)
		{
			target = instance?.Clone();

			if (target != null && !String.IsNullOrEmpty(alias))
				target.Identity.Alias = alias;

			// Rotations are passed as rZ, rY, rX about Z, Y, X, which the instance Transform turns
			// into an intrinsic Euler rotation in that order.
			target?.Transform(x, y, z, rZ, rY, rX, Axis.Z, Axis.Y, Axis.X, reference);
		}

		/// <summary>
		/// Returns a clone flipped toward the direction, which is treated as a world direction; the
		/// input target is not changed.
		/// </summary>
		[Function("{7DF700A2-C82F-46B7-A4CC-1374CDAA636B}", "Flip To Align", "FlipToAlign")]
		[FunctionSuite(TransformTarget)]
		[FunctionSet("{618D1038-D99B-4C8C-87DF-08563D438B1B}", "Flip To Align", "FlipToAlign", "Try to flip target to better align the specified axis of the target with given direction vector.", 5)]
		public static void FlipToAlign([Signature("Target", "Target")] Target instance, [Default(null)] String alias, Vector3D direction, [Default(Axis.X)] Axis axis, [Rendered] out Target target)
		{
			target = instance?.Clone();
			if (target != null && !String.IsNullOrEmpty(alias))
				target.Identity.Alias = alias;

			target?.FlipToAlign(direction, axis, true);
		}

		/// <summary>
		/// Reads a target into plain values; a null target raises an alert, while missing frames or
		/// identity give null outputs.
		/// </summary>
		[Function("{3AF42895-900C-48AE-9E40-E2C82934A8A9}", "Target Properties", "Target")]
		[FunctionSuite("{DF11138A-C3C3-4831-BABF-86D37804F805}", "Target Properties", "Target", "Get or sets the properties of a target.", -1, "Target Properties")]
		[FunctionSet("6611690c-b49b-4fe8-82f9-22e45f820b5f", "Get Properties", "Target", "Retrieves the properties of a target.", 0)]
		public static void GetProperties(Target target, out String alias, out List<Double> joint, out MatrixFrame wayFrame, out MatrixFrame endFrame, out Reference reference, out Boolean isArc)
		{
			if (target == null)
				throw new ArgumentInvalidAlert($"Target properties retrieval failed", nameof(target));

			alias = target.Identity?.Alias;
			joint = target.Frame?.JointFrame?.Values?.ToList();

			// Only a valid Cartesian end frame yields a world frame and host; a joint-only target
			// reports null for both.
			if (target.Frame?.CartesianFrame != null && target.Frame.CartesianFrame.IsValid)
			{
				endFrame = target.Frame.CartesianFrame.LocationInWorld(false);
				reference = target.Frame.CartesianFrame.Host;
			}
			else
			{
				endFrame = null;
				reference = null;
			}

			// Only the first waypoint is read, and isArc is true exactly when that waypoint has a
			// valid Cartesian frame.
			wayFrame = target.Waypoints != null && target.Waypoints.Any() && target.Waypoints[0].CartesianFrame.IsValid ? target.Waypoints[0].CartesianFrame.LocationInWorld(false) : null;
			isArc = wayFrame != null;
		}

		/// <summary>
		/// Edits the given instance in place and returns that same object; null or empty inputs
		/// leave the matching property unchanged.
		/// </summary>
		[FunctionCategory("2c1ace9f-a7b3-4e68-8345-72af3bb9df29")]
		[FunctionSuite("{DF11138A-C3C3-4831-BABF-86D37804F805}")]
		[Function("{75EB4049-58D8-4E8F-8AEB-1D5E3D5668F5}", "Target Properties", "Target")]
		[FunctionSubcategory("cea176e0-4c43-45f7-ae14-63ab6f79009a")]
		[FunctionSet("d5086a5c-a6fa-4c77-8a3e-0b515edb5098", "Set Properties", "Target", "Modifies the properties of a target.", 1)]
		public static void SetProperties([Signature("Target", "Target"), Cached] Target instance, [Default(null)] String alias, [Default(null)] MatrixFrame wayFrame, [Default(null)] MatrixFrame endFrame, [Default(null)] Reference reference, [Rendered] out Target target)
		{
			if (!String.IsNullOrEmpty(alias))
				instance.Identity.Alias = alias;

			// A given way frame replaces the whole waypoint list with one waypoint, and the
			// reference applies to both the way frame and the end frame.
			if (wayFrame != null)
				instance.Waypoints = new List<CompositeFrame>()
				{
					new CompositeFrame(
						reference != null ? new ReferencedFrame(reference, wayFrame, false) : new ReferencedFrame(wayFrame))
				};

			if (endFrame != null)
				instance.Frame = new CompositeFrame(reference != null ? new ReferencedFrame(reference, endFrame, false) : new ReferencedFrame(endFrame));

			target = instance;
		}

		#endregion

		#region Constructors

		public Target()
		{
		}

		/// <summary>
		/// Copy constructor behind Clone: it deep-clones waypoints, frame and configuration so the
		/// copy can be transformed without affecting the source.
		/// </summary>
		protected Target(Target clonee) : base(clonee, false)
		{
			if (clonee == null)
				return;

			// An empty waypoint list on the source leaves the copy's list null; Equals treats a
			// null list and an empty one as different.
			if (clonee.Waypoints != null && clonee.Waypoints.Any())
				_waypoints = clonee.Waypoints.Select(wp => wp.Clone()).ToList();

			_frame = clonee.Frame?.Clone();
			_configuration = clonee.Configuration?.Clone();
			_useClosestEquivalentJointPositions = clonee.UseClosestEquivalentJointPositions;
		}

		public Target(CompositeFrame end, String alias = null) : this((List<CompositeFrame>)null, end, alias)
		{
		}

		/// <summary>
		/// When no alias is given, the alias comes from the end frame's identity.
		/// </summary>
		public Target(List<CompositeFrame> through, CompositeFrame end, String alias = null) : base(String.IsNullOrEmpty(alias) ? end.Identity?.Alias : alias)
		{
			_waypoints = through;
			_frame = end;
		}

		public Target(MatrixFrame end, Reference host = null, String alias = null) : this((MatrixFrame)null, end, host, alias)
		{
		}

		public Target(ReferencedFrame end, String alias = null) : this(new CompositeFrame(end), alias)
		{
		}

		/// <summary>
		/// The host applies to both the waypoint and the end frame; a null through frame gives a
		/// target with no waypoint list.
		/// </summary>
		public Target(MatrixFrame through, MatrixFrame end, Reference host = null, String alias = null)
			: this(through == null ? null : new List<CompositeFrame> { new CompositeFrame(new ReferencedFrame(host, through, false)) }, new CompositeFrame(new ReferencedFrame(host, end, false)), alias)
		{
		}

		public Target(JointPositions end, String alias = null) : this(new CompositeFrame(end), alias)
		{
		}

		public Target(Mechanism mechanism, IEnumerable<IMeasurement> end, String alias = null) : this(new JointPositions(mechanism, end), alias)
		{
		}

		#endregion

		#region Properties

		[DataMember]
		public List<CompositeFrame> Waypoints
		{
			get => _waypoints;
			set
			{
				// List does not override Equals, so this skips only a same-instance assignment; a
				// new list with equal content still raises the change event.
				if (object.Equals(_waypoints, value))
					return;

				_waypoints = value;
				OnPropertyChanged(nameof(Waypoints));
			}
		}

		[DataMember]
		public CompositeFrame Frame
		{
			get => _frame;
			// No equality check here, so every assignment raises the change event, including a
			// reassignment of the same frame.
			set
			{
				_frame = value;
				OnPropertyChanged(nameof(Frame));
			}
		}

		[DataMember]
		public JointPositions Configuration
		{
			get => _configuration;
			set
			{
				if (object.Equals(_configuration, value))
					return;

				_configuration = value;
				OnPropertyChanged(nameof(Configuration));
				// HasConfiguration is derived from Configuration, so its change is raised together
				// with it.
				OnPropertyChanged(nameof(HasConfiguration));
			}
		}

		public Boolean HasConfiguration => Configuration != null;

		[DataMember]
		public Boolean UseClosestEquivalentJointPositions
		{
			get => _useClosestEquivalentJointPositions;
			set
			{
				if (_useClosestEquivalentJointPositions == value)
					return;

				_useClosestEquivalentJointPositions = value;
				OnPropertyChanged(nameof(UseClosestEquivalentJointPositions));
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Virtual so derived target types can return their own copies; the base returns a deep
		/// copy through the copy constructor.
		/// </summary>
		public virtual Target Clone() => new Target(this);

		/// <summary>
		/// Applies to every waypoint first and then to the end frame; Frame must be set or the call
		/// fails.
		/// </summary>
		public void Transform(MatrixFrame transformation, MatrixFrame reference)
		{
			foreach (var waypoint in Waypoints ?? _noWp)
				waypoint.Transform(transformation, reference);

			Frame.Transform(transformation, reference);
		}

		/// <summary>
		/// The argument order of CompositeFrame.AlignAxis differs from this method's: axis and flip
		/// come before direction.
		/// </summary>
		public void AlignAxis(Vector3D direction, Axis axis, Boolean flip, Boolean project, Boolean isDirectionInWorld)
		{
			foreach (var waypoint in Waypoints ?? _noWp)
				waypoint.AlignAxis(axis, flip, direction, project, isDirectionInWorld);

			Frame.AlignAxis(axis, flip, direction, project, isDirectionInWorld);
		}

		public void FlipToAlign(Vector3D direction, Axis axis, Boolean isDirectionInWorld)
		{
			foreach (var waypoint in Waypoints ?? _noWp)
				waypoint.FlipToAlign(direction, axis, isDirectionInWorld);

			Frame.FlipToAlign(direction, axis, isDirectionInWorld);
		}

		/// <summary>
		/// Offsets become a translation vector, and a, b, c become intrinsic rotations about axisA,
		/// axisB and axisC in that order, so the defaults give Z, Y, X.
		/// </summary>
		public void Transform(Length x, Length y, Length z, Angle a, Angle b, Angle c, Axis axisA = Axis.Z, Axis axisB = Axis.Y, Axis axisC = Axis.X, MatrixFrame reference = null)
		{
			var transformation = new MatrixFrame(new Vector3D(x.Value, y.Value, z.Value), new RotationMatrix(new EulerRotation((rad)a, (rad)b, (rad)c, axisA, axisB, axisC, RotationConvention.Intrinsic)));
			Transform(transformation, reference);
		}

		public void Translate(Vector3D translationVector, MatrixFrame reference = null)
		{
			var transformation = new MatrixFrame(translationVector, RotationMatrix.Identity);
			Transform(transformation, reference);
		}

		public void Rotate(IRotation rotation, MatrixFrame reference = null)
		{
			var transformation = new MatrixFrame(Vector3D.Default, (RotationMatrix)rotation);
			Transform(transformation, reference);
		}

		/// <summary>
		/// Averages the valid Cartesian end frames of several targets into a new hosted target; one
		/// target gives its clone, and no valid frames give null.
		/// </summary>
		protected static Target GetAverage(Target[] targets)
		{
			if (targets == null || targets.Length < 1)
				return null;

			if (targets.Length == 1)
				return targets[0]?.Clone();

			// Joint-only targets and targets with invalid frames are left out of the average.
			var frames = targets.Where(t => t.Frame?.CartesianFrame?.IsValid ?? false).Select(t => t.Frame.CartesianFrame).ToArray();
			if (frames.Length < 1)
				return null;
			// The host of the first valid frame is used for the result; the averaged pose is built
			// from each frame's own local position and rotation.
			var host = frames[0].Host;
			var position = Vector3D.Average(frames.Select(t => t.Frame.Position).ToArray());
			var rotation = Quaternion.Average(frames.Select(t => new Quaternion(t.Frame.Rotation)).ToArray());
			var frame = new MatrixFrame(new QuaternionFrame(position, rotation, true));

			return new Target(new CompositeFrame(new ReferencedFrame(host, frame, false)));
		}

		/// <summary>
		/// Runs all three comparisons, for joint values, Cartesian pose and host, without stopping
		/// at the first failure, so the caller gets every mismatch; other must not be null.
		/// </summary>
		public Boolean Validate(String parentIdentifier, Target other, TestTolerances testTolerances, out List<Exception> exceptions)
		{
			exceptions = new List<Exception>();

			if (!Validation.Helpers.ValidateJointPositions(parentIdentifier + ".JointFrame", Frame?.JointFrame, other.Frame?.JointFrame, testTolerances.JointPositionsTolerance, out var jointExceptions))
				exceptions.AddRange(jointExceptions);

			if (!Validation.Helpers.ValidateMatrixFrame(parentIdentifier + ".CartesianFrame", Frame?.CartesianFrame?.Frame, other.Frame?.CartesianFrame?.Frame, testTolerances.PositionTolerance, testTolerances.RotationTolerance, out var frameExceptions))
				exceptions.AddRange(frameExceptions);

			if (!Validation.Helpers.ValidateReference(parentIdentifier + ".CartesianFrame.Host", Frame?.CartesianFrame?.Host, other.Frame?.CartesianFrame?.Host, out var referenceExceptions))
				exceptions.AddRange(referenceExceptions);

			return exceptions.Count == 0;
		}

		#endregion

		#region Equality

		public override Boolean Equals(Object obj) => Equals(obj as Target);

		/// <summary>
		/// Ignores UseClosestEquivalentJointPositions, so targets that differ only in that flag
		/// compare equal.
		/// </summary>
		public virtual Boolean Equals(Target other)
		{
			if (ReferenceEquals(other, null))
				return false;

			if (ReferenceEquals(this, other))
				return true;

			if (!Identity.Equals(other.Identity))
				return false;

			// Waypoints are compared by content; a null list equals only another null list.
			var waypointsEqual = Waypoints == null ? other.Waypoints == null : CollectionHelpers.ContentEquals<CompositeFrame>(Waypoints, other.Waypoints);
			if (!waypointsEqual)
				return false;

			if (!object.Equals(Frame, other.Frame))
				return false;

			return object.Equals(Configuration, other.Configuration);
		}

		public override Int32 GetHashCode()
		{
			unchecked
			{
				var hashCode = base.GetHashCode();
				// Uses only the waypoint count, which keeps content-equal waypoint lists hashing
				// the same; unchecked lets the multiply-and-xor chain wrap on overflow instead of
				// throwing.
				hashCode = (hashCode * 397) ^ (Waypoints != null ? Waypoints.Count : 0);
				hashCode = (hashCode * 397) ^ (Frame != null ? Frame.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (Configuration != null ? Configuration.GetHashCode() : 0);
				return hashCode;
			}
		}

		/// <summary>
		/// object.Equals treats two nulls as equal and a single null as unequal, and otherwise
		/// calls the virtual Equals above.
		/// </summary>
		public static Boolean operator ==(Target left, Target right) => object.Equals(left, right);

		public static Boolean operator !=(Target left, Target right) => !object.Equals(left, right);

		#endregion
	}
}
