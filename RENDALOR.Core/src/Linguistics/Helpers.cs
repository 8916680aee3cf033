/*
 * Static helpers for the language and export layer. They round measurements to floats and format
 * them as invariant-culture strings, and coerce values to booleans, blanks and integers. They read
 * frames, joint positions, masses and speed or acceleration settings from motion actions, usually
 * trying the programmed Settings first, then SolvedSettings, then the solved transitional state.
 * They walk nested mechanical groups of kinematic graphs to find the end effector, its holder and
 * the manipulator, and filter terminal combinations of a language graph by their in-use entry
 * edges. ConvertObjects picks and invokes a method by name through reflection, and it fills the
 * shared _runtimeMethodCache as it looks up types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Antlr4.Runtime.Tree;
using RENDALOR.Alerts;
using RENDALOR.Communications;
using RENDALOR.Helpers;
using RENDALOR.Kinematics;
using RENDALOR.Kinematics.SolverManagers;
using RENDALOR.Linguistics.Definition;
using RENDALOR.Linguistics.Export;
using RENDALOR.Linguistics.Grammar;
using RENDALOR.Motion;
using RENDALOR.Motion.Discretization;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Objects.Mechanisms.Processes;
using RENDALOR.Objects.Parts;
using RENDALOR.Procedures.Actions;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using RENDALOR.Spatial.Curves;
using RENDALOR.Units;
using RENDALOR.Units.Speed;

namespace RENDALOR.Linguistics
{
	public static class Helpers
	{
		/// <summary>
		/// Default precision for the AsFloat overloads that take no place count; it also sets how
		/// many '#' digits FloatStringFormat gets.
		/// </summary>
		private const         int    FloatDecimalPlaces = 6;
		/// <summary>
		/// Maps a type to its GetRuntimeMethods result. ConvertObjects fills it on the first lookup
		/// of each type, and no code here ever removes an entry.
		/// </summary>
		private static Dictionary<Type, MethodInfo[]> _runtimeMethodCache = new Dictionary<Type, MethodInfo[]>();

		/// <summary>
		/// Gives "0." followed by six '#', so a formatted value shows up to six fractional digits
		/// with trailing zeros dropped: 2.5 becomes "2.5" and 3.0 becomes "3".
		/// </summary>
		private static readonly string FloatStringFormat = "0." + new string('#', FloatDecimalPlaces);


		/// <summary>
		/// Each non-empty delimiter adds its own flag, independently of the others. For example,
		/// settings with only MultiLineCommentOpen set yield MultiLine without MultiLineClose. Null
		/// settings yield None.
		/// </summary>
		internal static RENDALOR_LanguageCommentCapability CommentCapability(LanguageSettings settings)
		{
			RENDALOR_LanguageCommentCapability retVal = RENDALOR_LanguageCommentCapability.None;
			if (settings == null) return retVal;

			if (!string.IsNullOrEmpty(settings.SingleLineCommentOpen))
			{
				retVal |= RENDALOR_LanguageCommentCapability.SingleLine;
			}

			if (!string.IsNullOrEmpty(settings.SingleLineCommentClose))
			{
				retVal |= RENDALOR_LanguageCommentCapability.SingleLineClose;
			}

			if (!string.IsNullOrEmpty(settings.MultiLineCommentOpen))
			{
				retVal |= RENDALOR_LanguageCommentCapability.MultiLine;
			}

			if (!string.IsNullOrEmpty(settings.MultiLineCommentClose))
			{
				retVal |= RENDALOR_LanguageCommentCapability.MultiLineClose;
			}

			return retVal;
		}

		/// <summary>
		/// A lazy pre-order walk: a node's recorded parse exception comes before those of its
		/// descendants. Nodes that are not ParserRuleContext, such as terminals, yield nothing.
		/// </summary>
		public static IEnumerable<Exception> GetNestedParserErrors(this IParseTree parseTree)
		{
			if (parseTree is Antlr4.Runtime.ParserRuleContext prc)
			{
				if (prc.exception != null) yield return prc.exception;
				// Returns before children is enumerated when the context has no children.
				if (prc.ChildCount <= 0) yield break;
				foreach (Exception ex in prc.children.SelectMany(c => c.GetNestedParserErrors()))
				{
					yield return ex;
				}
			}
		}

		/// <summary>
		/// Returns 1 only when the value is strictly above the range minimum plus the tolerance
		/// maximum. For example, with a minimum of 0 and a tolerance maximum of 0.1, a value of 0.2
		/// gives 1 and a value of 0.1 gives 0.
		/// </summary>
		public static int Digitize(IMeasurement value)
		{
			return value.Value.GreaterThan(value.Range.Min.Add(value.Tolerance.Max)) ? 1 : 0;
		}

		/// <summary>
		/// The comparison is strict, so exactly 0.5 gives 0.
		/// </summary>
		public static int Digitize(double value)
		{
			return value > 0.5 ? 1 : 0;
		}

		public static double AsFloat(IMeasurement value)
		{
			return AsFloat(value.ToDouble());
		}

		public static double AsFloat(IUnitizedValue value)
		{
			return AsFloat(value.Value);
		}

		public static double AsFloat(int value)
		{
			return value;
		}

		public static double AsFloat(double value)
		{
			return AsFloat(value, FloatDecimalPlaces);
		}

		public static double AsFloat(string value)
		{
			return AsFloat(value, FloatDecimalPlaces);
		}

		public static double AsFloat(IMeasurement value, int decimalPlaces)
		{
			return AsFloat(value.ToDouble(), decimalPlaces);
		}

		public static double AsFloat(IUnitizedValue value, int decimalPlaces)
		{
			return AsFloat(value.Value, decimalPlaces);
		}

		/// <summary>
		/// Integers are already exact, so decimalPlaces is ignored.
		/// </summary>
		public static double AsFloat(int value, int decimalPlaces)
		{
			return value;
		}

		/// <summary>
		/// A value MathNet treats as equal to zero at this precision returns a literal 0, which
		/// avoids the negative zero that Math.Round gives for tiny negative inputs. Other values go
		/// to Math.Round, which rounds midpoints to even: 1.23456789 with 6 places gives 1.234568.
		/// </summary>
		public static double AsFloat(double value, int decimalPlaces)
		{
			return MathNet.Numerics.Precision.AlmostEqual(0d, value, decimalPlaces) ? 0 : Math.Round(value, decimalPlaces);
		}

		public static double AsFloat(string value, int decimalPlaces)
		{
			// NumberStyles.Any accepts thousands separators, exponents and similar forms, so with
			// the invariant culture "1,000.5" parses as 1000.5. Null or unparseable text gives
			// NaN.
			return !double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out double result)
				? double.NaN
				: AsFloat(result, decimalPlaces);
		}

		public static string AsFloatString(IMeasurement value)
		{
			return AsFloatString(value.ToDouble());
		}

		public static string AsFloatString(IUnitizedValue value)
		{
			return AsFloatString(value.Value);
		}

		public static string AsFloatString(int value)
		{
			return value.ToString(FloatStringFormat, CultureInfo.InvariantCulture);
		}

		public static string AsFloatString(double value)
		{
			return AsFloat(value).ToString(FloatStringFormat, CultureInfo.InvariantCulture);
		}

		public static string AsFloatString(string value)
		{
			// Unparseable or null text gives the invariant string "NaN".
			return !double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out double result)
				? float.NaN.ToString(CultureInfo.InvariantCulture) 
				: AsFloatString(result);
		}

		public static string AsFloatString(IMeasurement value, int decimalPlaces)
		{
			return AsFloatString(value.ToDouble(), decimalPlaces);
		}

		public static string AsFloatString(IUnitizedValue value, int decimalPlaces)
		{
			return AsFloatString(value.Value, decimalPlaces);
		}

		/// <summary>
		/// Integers format with no fractional digits, and decimalPlaces is ignored.
		/// </summary>
		public static string AsFloatString(int value, int decimalPlaces)
		{
			return value.ToString(FloatStringFormat, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Rounds to decimalPlaces first, then formats with the fixed pattern. So 1.23456789 with 2
		/// places gives "1.23", but any place count above six still prints at most six digits.
		/// </summary>
		public static string AsFloatString(double value, int decimalPlaces)
		{
			return AsFloat(value, decimalPlaces).ToString(FloatStringFormat, CultureInfo.InvariantCulture);
		}

		public static string AsFloatString(string value, int decimalPlaces)
		{
			return !double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out double result)
				? float.NaN.ToString(CultureInfo.InvariantCulture)
				: AsFloatString(result, decimalPlaces);
		}

		/// <summary>
		/// Strings are parsed case-insensitively as "true" or "false". Null, other strings and
		/// other types all give false.
		/// </summary>
		public static bool AsBoolean(object value)
		{
			if (value is bool boolVal) return boolVal;

			return bool.TryParse(value as string, out var result) && result;
		}


		/// <summary>
		/// This is not a mirror of AsBoolean: null, non-string values and unparseable strings all
		/// give true.
		/// </summary>
		public static bool AsInverseBoolean(object value)
		{
			if (value is bool boolVal) return !boolVal;

			return bool.TryParse(value as string, out var result) ? !result : true;
		}

		/// <summary>
		/// Ignores its argument and always returns an empty string.
		/// </summary>
		public static string AsBlank(object value)
		{
			return string.Empty;
		}

		public static int AsInteger(Enum value)
		{
			// Convert.ToInt32 throws OverflowException if the enum's underlying value does not fit
			// in an int.
			return Convert.ToInt32(value);
		}

		public static bool IsPredeclaration(DeclarationMode mode)
		{
			return mode == DeclarationMode.Predeclaration;
		}

		/// <summary>
		/// Inverts the reference's world location, so the result maps world coordinates into the
		/// reference's own frame.
		/// </summary>
		public static QuaternionFrame InverseLocationInWorld(Reference reference)
		{
			return new QuaternionFrame(MatrixFrame.Identity.Multiply(reference.LocationInWorld(false).Inverse()));
		}

		/// <summary>
		/// A target counts as an arc only when it has exactly one waypoint. A null target or null
		/// waypoints give false.
		/// </summary>
		public static bool IsArc(Target target)
		{
			return target?.Waypoints != null && target.Waypoints.Count == 1;
		}

		public static Sample RelativeMidSample(MotionAction motionAction)
		{
			// Only arc actions are valid here, because GetMidFrame returns null otherwise. The
			// frame is evaluated relative to its host. Since joint positions are not requested,
			// midFrame.JointFrame is null.
			CompositeFrame midFrame = GetMidFrame(motionAction);
			// Uses the actor when it is a KinematicGraph, and otherwise the action's
			// KinematicGraph. The 0.5 matches the parameter at which GetMidFrame evaluates the
			// geometry.
			return new Sample((motionAction).Actor as KinematicGraph ?? motionAction.KinematicGraph,
				0.5, motionAction.SolvedSettings.Space, midFrame.CartesianFrame.Frame,
				null, null, null, null, midFrame.JointFrame);
		}

		public static Sample MidSample(MotionAction motionAction)
		{
			// Same as RelativeMidSample, except that the Cartesian frame is taken in world
			// coordinates.
			CompositeFrame midFrame = GetMidFrame(motionAction, true);
			return new Sample((motionAction).Actor as KinematicGraph ?? motionAction.KinematicGraph,
				0.5, motionAction.SolvedSettings.Space, midFrame.CartesianFrame.Frame,
				null, null, null, null, midFrame.JointFrame);
		}

		public static QuaternionFrame MidFrame(MotionAction motionAction)
		{
			return new QuaternionFrame(MidSample(motionAction)?.ProgrammedPosition);
		}

		public static CompositeFrame FirstWaypoint(List<CompositeFrame> waypoints)
		{
			if (waypoints == null) return null;
			// Both a null list and an empty list give null.
			return waypoints.FirstOrDefault();
		}

		public static CompositeFrame ArcFrame(MotionAction motionAction)
		{
			// Returns the stored waypoint relative to its host, with joint positions filled from
			// the timeline when the waypoint has none.
			return GetArcFrame(motionAction, ensureJointPositions:true);
		}
		
		public static CompositeFrame GetArcFrame(MotionAction motionAction, bool ensureInWorld = false, bool ensureMiddle = false, bool ensureJointPositions = false)
		{
			// Non-arc targets give null. The single waypoint is cloned, and the steps below assign
			// to that clone.
			if (!IsArc(motionAction.Settings?.Target)) return null;
			var retVal = motionAction.Settings?.Target.Waypoints?.SingleOrDefault()?.Clone();

			if (retVal == null) return null;

			// An arc target must come with an Arc primitive; any other primitive makes this cast
			// throw.
			Arc arc = (Arc)motionAction.Geometry.Primitive;
			if (ensureMiddle)
			{
				// Moves the frame to the arc's parameter 0.5, using both position and rotation
				// there, while keeping the waypoint's original host.
				var t = 0.5;
				retVal.CartesianFrame = new ReferencedFrame(retVal.CartesianFrame.Host,
					new MatrixFrame(arc.PositionAt(t), new RotationMatrix(arc.RotationAt(t))));
			}
			
			// Composes the host's world location with the frame, then drops the host so that the
			// result is world-referenced. This step is skipped when the frame already has no host.
			if (ensureInWorld && retVal.CartesianFrame.Host != null)
			{
				var location = retVal.CartesianFrame.Host.LocationInWorld(false).Multiply(retVal.CartesianFrame.Frame);
				retVal.CartesianFrame = new ReferencedFrame(null, location);
			}
			
			if(ensureJointPositions && retVal.JointFrame == null)
			{
				// Runs after the middle and world steps, so without ensureMiddle the parameter
				// comes from the position as those steps left it. Existing joint positions are
				// never overwritten.
				var t = ensureMiddle ? 0.5 : arc.Reparametrize(retVal.CartesianFrame.Frame.Position);
				retVal.JointFrame = motionAction.Timeline.GetInterpolatedSampleAt(t).JointPositions;
			}


			return retVal;
		}

		public static CompositeFrame GetMidFrame(MotionAction motionAction, bool ensureInWorld = false, bool ensureJointPositions = false)
		{
			if (!IsArc(motionAction.Settings?.Target)) return null;

			// Both branches evaluate the geometry at parameter 0.5. The world variant discards
			// every out value of GetTargetInWorld except the result itself.
			var cartesianMiddleFrame = ensureInWorld 
				? motionAction.Geometry.GetTargetInWorld(0.5, out var world, out Reference _, out MatrixFrame __).Frame.CartesianFrame
				: motionAction.Geometry.GetTarget(0.5).Frame.CartesianFrame;

			JointPositions jointMiddleFrame = null;
			if (ensureJointPositions)
			{
				// Joint positions come from the relative evaluation even when ensureInWorld is
				// set. Without the flag they stay null.
				jointMiddleFrame = motionAction.Geometry.GetTarget(0.5).Frame.JointFrame;
			}

			return new CompositeFrame(cartesianMiddleFrame, jointMiddleFrame);
		}

		public static bool IsCartesian(MotionSpace space)
		{
			return space == MotionSpace.Cartesian;
		}

		public static MatrixFrame LocateInParent(IObjectGraphVertex vertex)
		{
			// Resolves through the current session's object graph, so it depends on
			// Session.Current being set.
			return Session.Current.ObjectGraph.LocateInParent(vertex);
		}

		public static Reference GetParent(IObjectGraphVertex vertex)
		{
			// Gives null when the parent is not a Reference.
			return Session.Current.ObjectGraph.GetParent(vertex) as Reference;
		}

		public static bool IsFirstSyncAction(ISynchronizableAction action)
		{
			// Requires both a synchronous action and the first index; an asynchronous action with
			// SyncIndex 0 gives false.
			return action.IsSynchronous && action.SyncIndex == 0;
		}

		public static bool IsLastSyncAction(ISynchronizableAction action)
		{
			return action.IsSynchronous && action.EndOfSynchronousSequence;
		}

		public static bool IsNotNull(object value)
		{
			return value != null;
		}

		/// <summary>
		/// Parses "alias@[!][#n]". For example, "arm@#3" gives alias "arm", an override and index
		/// 3; "arm@!#2" also sets skipDeclaration; "arm@" and "arm@x" give an override with no
		/// index. It returns false only when '#' is followed by text that is not an integer.
		/// </summary>
		public static bool TryParseAlias(this string input,
		                                 out bool hasAliasOverride,
		                                 out string alias,
		                                 out bool hasIndex,
		                                 out int index,
		                                 out bool skipDeclaration)
		{
			hasAliasOverride = false;
			// Only the first two pieces are read, so in "a@b@c" the "@c" part is ignored.
			var aliasTuple = input.Split('@');
			if (aliasTuple.Length > 1)
			{
				alias = aliasTuple[0].Trim();
				hasAliasOverride = true;
				var indexSpec = aliasTuple[1].Trim();

				if (string.IsNullOrEmpty(indexSpec))
				{
					index = -1;
					hasIndex = false;
					skipDeclaration = false;
					return true;
				}

				// "arm@!" ends up with skipDeclaration set, an empty spec, no index, and a true
				// result.
				skipDeclaration = indexSpec.StartsWith("!");
				if (skipDeclaration)
					indexSpec = indexSpec.Substring(1).Trim(); // Shorten by 1 to remove "!" symbol.

				if (indexSpec.StartsWith("#"))
				{
					indexSpec = indexSpec.Substring(1).Trim(); // Shorten by 1 to remove "#" symbol.
					// When parsing fails, int.TryParse leaves index at 0 rather than at the -1
					// used elsewhere.
					hasIndex = int.TryParse(indexSpec, out index);
					return hasIndex;
				}
				else
				{
					index = -1; // Flag value for a not present index.
					hasIndex = false;
					return true;
				}
			}
			else
			{
				// Without '@', the input is used as the alias untrimmed, unlike the trimmed alias
				// in the '@' branch.
				alias = input;
				skipDeclaration = false;
				hasIndex = false;
				index = -1;  // Flag value for a not present index.
				return true;
			}
		}

		public static void ExtractMechanicalConfiguration(MotionAction action,
		                                                  out KinematicGraph manipulator,
		                                                  out KinematicGraph endEffector,
		                                                  out KinematicGraph endEffectorHolder,
		                                                  out KinematicGraph targetReference,
		                                                  out Target rereferencedTarget)
		{
			// The mechanism is the actor if it is a KinematicGraph, and otherwise the
			// KinematicActor. The host graph is the action's KinematicGraph, and the target comes
			// from SolvedSettings.
			var mechanism = (action.Actor as KinematicGraph) ?? action.KinematicActor;

			ExtractMechanicalConfiguration(mechanism, action.KinematicGraph, action.SolvedSettings.Target,
				out manipulator, out endEffector, out endEffectorHolder, out targetReference, out rereferencedTarget);
		}


		public static void ExtractMechanicalConfiguration(KinematicGraph mechanism,
		                                                  KinematicGraph hostMechanism,
		                                                  Target         target,
		                                                  out KinematicGraph manipulator,
		                                                  out KinematicGraph endEffector,
		                                                  out KinematicGraph endEffectorHolder,
		                                                  out KinematicGraph targetReference,
		                                                  out Target rereferencedTarget)
		{
			// All outputs are cleared first, so every early return below leaves the remaining
			// outputs null.
			manipulator        = null;
			endEffector        = null;
			endEffectorHolder  = null;
			targetReference    = null;
			rereferencedTarget = null;
			
			if (mechanism == null) return;

			endEffector = mechanism.ExtractMechanicalGroupFor(mechanism.EndEffector?.Identity);
			if (endEffector == null) return;

			// The vertex is passed by reference, and FindActiveVertexParent may move it up the
			// graph while it searches.
			IObjectGraphVertex vertex = endEffector.Base;
			endEffectorHolder = FindActiveVertexParent(ref vertex, mechanism, mechanism);
			if (endEffectorHolder != null)
				manipulator = mechanism.ExtractMechanicalGroupFor(endEffectorHolder.Identity);

			// Without a host mechanism and a target, the manipulator stays the group of the end
			// effector's holder.
			if (hostMechanism == null || target == null) return;
			rereferencedTarget = hostMechanism.ReReference(target);
			if (rereferencedTarget?.Frame.CartesianFrame?.Host == null) return;

			vertex          = rereferencedTarget.Frame.CartesianFrame.Host;
			targetReference = FindActiveVertexParent(ref vertex, hostMechanism, hostMechanism);
			
			// A target-side result replaces the end-effector-side manipulator, but the group is
			// still extracted from mechanism rather than from hostMechanism.
			if(targetReference != null)
				manipulator = mechanism.ExtractMechanicalGroupFor(targetReference.Identity);
		}

		/// <summary>
		/// A graph qualifies only when its JointMapping maps some joint to 0. A qualifying leaf is
		/// its own manipulator. Otherwise the first child group that qualifies recursively wins,
		/// and when that recursion found no end effector, this graph's EndEffector is used instead.
		/// </summary>
		private static KinematicGraph GetManipulator(KinematicGraph host, out KinematicGraph endEffector, out bool isEndEffectorOnManipulator)
		{
			KinematicGraph retVal;
			isEndEffectorOnManipulator = false;
			endEffector = null;
			
			if (!host.JointMapping.Values.Contains(0)) return null;

			if (host.MechanicalGroups == null || host.MechanicalGroups.Count == 0) return host;
				
			foreach (KinematicGraph g in host.MechanicalGroups)
			{
				retVal = GetManipulator(g, out endEffector, out isEndEffectorOnManipulator);
				if (retVal == null) continue;

				if (endEffector == null)
					endEffector = (KinematicGraph) host.EndEffector;
				
				if (host.EndEffector == retVal)
					isEndEffectorOnManipulator = host.GroupMorphology == MechanismGroupMorphology.Vertical;

				return retVal;
			}

			return null;
		}

		/// <summary>
		/// A depth-first search that visits child groups from last to first. A leaf that holds the
		/// vertex and has degrees of freedom is the answer. A leaf without degrees of freedom moves
		/// the vertex to the source of its base's first in-edge and returns null, so the caller
		/// goes on to earlier siblings looking for that parent vertex. For example, with groups
		/// [arm, flange, gripper] and the vertex in a fixed gripper whose base is fed from arm,
		/// flange misses and arm is returned.
		/// </summary>
		private static KinematicGraph FindActiveVertexParent(ref IObjectGraphVertex vertex, KinematicGraph current, KinematicGraph host)
		{
			if (!current.ContainsVertex(vertex)) return null;

			IObjectGraphVertex nextHost;

			// Search current level.
			if (current.MechanicalGroups == null || current.MechanicalGroups.Count == 0)
			{
				if (current.DegreesOfFreedom > 0) return current;

				// Proceed up the host tree to try another position to find a start.
				nextHost = host.InEdges(current.Base)?.FirstOrDefault()?.Source;
				if (nextHost == null) return null;
				vertex = nextHost;
			}

			// Search sub-level.
			KinematicGraph next;
			for (int index = (current.MechanicalGroups?.Count ?? 0) - 1; index >= 0; index--)
			{
				next = current.MechanicalGroups[index];
				KinematicGraph holder = FindActiveVertexParent(ref vertex, next, host);

				if (holder == null) continue;

				if (holder.DegreesOfFreedom > 0) return holder;

				// Maintain the track.
				nextHost = host.InEdges(holder.Base)?.FirstOrDefault()?.Source;
				if (nextHost == null) return null;
				vertex = nextHost;
			}

			return null;
		}
		
		/// <summary>
		/// Returns the first leaf group, in list order, that contains the vertex. It returns null
		/// when the outer group does not contain the vertex, or when no leaf below it does.
		/// </summary>
		private static KinematicGraph FindNestedVertexHost(IObjectGraphVertex vertex, KinematicGraph group)
		{
			if (!group.ContainsVertex(vertex)) return null;

			if (group.MechanicalGroups == null || group.MechanicalGroups.Count == 0) return group;

			// See if any of the nested groups contain the vertex
			KinematicGraph nested;
			foreach (var child in group.MechanicalGroups)
			{
				nested = FindNestedVertexHost(vertex, child);
				if (nested != null) return nested;
			}

			return null;
		}

		public static IJointPosition[] GetMappedJointPositions(MotionAction motionAction)
		{
			return GetMappedJointPositions(motionAction.Actor, GetJointPositions(motionAction));
		}

		public static JointPositions GetJointPositions(MotionAction motionAction)
		{
			// A joint frame is accepted only when its count matches the actor's degrees of
			// freedom. For example, a 7-value frame on a 6-axis actor is skipped. The programmed
			// frame is tried first, then the solved frame, and finally the transitional state,
			// which has no count check.
			var jtp = motionAction.Settings.Target.Frame?.JointFrame;

			if (jtp != null
			 && jtp.Count != motionAction.Actor.DegreesOfFreedom)
				jtp = null;

			if (jtp != null) return jtp;

			jtp = motionAction.SolvedSettings.Target.Frame?.JointFrame;

			if (jtp != null
			 && jtp.Count != motionAction.Actor.DegreesOfFreedom)
				jtp = null;

			if (jtp != null) return jtp;

			return motionAction.SolvedState.TransitionalKinematicState.JointPositions;
		}

		/// <summary>
		/// Returns null for a null mechanism, for missing positions, or when the position count
		/// differs from the number of active joints.
		/// </summary>
		public static IJointPosition[] GetMappedJointPositions(Mechanism mechanism, JointPositions jointPositions)
		{
			if (mechanism == null)
				return null;

			var forward = jointPositions?.ToMeasurements();

			if (forward == null
			 || mechanism.ActiveJoints.Count != forward.Length)
				return null;

			// The array is sized to the highest mapped index plus one. For example, with mapping
			// {A:0, C:1, B:2} and active joints [A, B], the result is [A's value, null, B's
			// value]. Slots of joints that are not active stay null.
			var retVal = new IJointPosition[mechanism.JointMapping.Values.Max() + 1];

			for (var i = 0; i < mechanism.ActiveJoints.Count; i++)
			{
				var active = mechanism.ActiveJoints[i];
				retVal[mechanism.JointMapping[active]] = forward[i];
			}

			return retVal;
		}

		public static Target GetMappedJointTarget(MotionAction motionAction)
		{
			// Clones the programmed target, not the solved one, and replaces only its joint frame.
			Target jointTarget = motionAction.Settings.Target.Clone();
			jointTarget.Frame.JointFrame = new JointPositions(GetMappedJointPositions(motionAction));
			
			return jointTarget;
		}
		
		public static IJointPosition[] SixDoFManipulatorJointPositions(MotionAction motionAction)
		{
			var jtps = GetMappedJointPositions(motionAction);

			// Takes up to the first six mapped slots, which may include null entries. A null array
			// stays null.
			return jtps?.Take(6).ToArray();
		}

		public static ReferencedFrame GetCartesianFrame(MotionAction motionAction, bool ensureInWorld = false)
		{
			var retVal = motionAction.Settings.Target.Frame?.CartesianFrame;

			// Without a programmed frame, fall back to the solved settings.
			if (retVal?.Frame == null)
				retVal = motionAction.SolvedSettings.Target.Frame?.CartesianFrame;

			if (retVal?.Frame != null)
			{
				// The world version is built without a host.
				if (ensureInWorld && (retVal.Host != null))
					retVal = new ReferencedFrame(retVal.Host.LocationInWorld(false).Multiply(retVal.Frame));

				return retVal;
			}

			// If nothing is set, then default to the transitional state.
			if (motionAction.SolvedState.TransitionalKinematicState.Reference != null && !ensureInWorld)
				return new ReferencedFrame(motionAction.SolvedState.TransitionalKinematicState.Reference,
				                           motionAction.SolvedState.TransitionalKinematicState
				                                       .RelativeActiveEndpointPosition);

			return new ReferencedFrame(
				new MatrixFrame(motionAction.SolvedState.TransitionalKinematicState.ActiveEndpointPosition));
		}

		public static bool AllZero(params IUnitizedValue[] measurements)
		{
			// An empty array gives true. Each value is compared through its own Equals with 0.0.
			return measurements.All(z => z.Equals(0.0));
		}

		public static bool AllZero(params IMeasurement[] measurements)
		{
			return AllZero(measurements.Select(z => z.Value).ToArray());
		}

		/// <summary>
		/// A Tool with a mass set returns that mass directly. Anything else sums its segments,
		/// counting null segments and null masses as 0, so segments of 2 kg, null and 3 kg give 5
		/// kg. A null mechanism gives 0 kg.
		/// </summary>
		public static RENDALOR.Units.Mass.Mass GetMechanismMass(Mechanism mechanism)
		{
			IEnumerable<Part> map = null;

			switch (mechanism)
			{
				case Tool tool when tool.Mass != null:
					return (RENDALOR.Units.Mass.Mass) tool.Mass.Value;
				default:
					map = mechanism?.Segments;
					break;
			}

			return (RENDALOR.Units.Mass.Mass) (map ?? Enumerable.Empty<Part>()).Aggregate((RENDALOR.Units.Mass.kg)0.0, (current, segment) => current + (segment?.Mass?.Value ?? (RENDALOR.Units.Mass.kg)0.0));
		}

		public static RENDALOR.Units.Mass.Mass GetEndEffectorMass(MotionAction motionAction)
		{
			// A null action short-circuits the whole chain, so GetMechanismMass receives null and
			// returns 0 kg.
			return GetMechanismMass(motionAction?.KinematicActor.EndEffector);
		}

		public static MatrixFrame GetTCPLocation(KinematicGraph mechanism)
		{
			// Only the end effector output is used here. A null mechanism leaves it null, which
			// gives Identity.
			ExtractMechanicalConfiguration(mechanism, null, null, out var _, out var endEffector,
				out var _, out var targetReference, out Target _);

			var activeEndPoint = endEffector?.ActiveEndPoint;
			
			if (activeEndPoint != null)
			{
				return mechanism.LocateInWorld(activeEndPoint.Target);
			}

			return MatrixFrame.Identity;
		}

		public static MatrixFrame GetTCPLocation(MotionAction motionAction)
		{
			return GetTCPLocation(motionAction?.KinematicActor);
		}

		public static SpeedSettings GetCartesianSpeedSettings(MotionAction motionAction)
		{
			// Returns the whole programmed settings object when the relevant part is set, and
			// otherwise the whole solved one. For example, programmed settings with JointSpeeds
			// but no PositionSpeed make this method return SolvedSettings.SpeedSettings, while
			// GetJointSpeedSettings returns the programmed object. The acceleration getters below
			// follow the same rule.
			if (motionAction?.Settings?.SpeedSettings?.PositionSpeed == null)
				return motionAction?.SolvedSettings.SpeedSettings;

			return motionAction.Settings.SpeedSettings;
		}

		public static SpeedSettings GetJointSpeedSettings(MotionAction motionAction)
		{
			if (motionAction?.Settings?.SpeedSettings?.JointSpeeds == null)
				return motionAction?.SolvedSettings.SpeedSettings;

			return motionAction.Settings.SpeedSettings;
		}

		public static AccelerationSettings GetCartesianAccelerationSettings(MotionAction motionAction)
		{
			if (motionAction?.Settings?.AccelerationSettings?.PositionAcceleration == null)
				return motionAction?.SolvedSettings.AccelerationSettings;

			return motionAction.Settings.AccelerationSettings;
		}

		public static AccelerationSettings GetJointAccelerationSettings(MotionAction motionAction)
		{
			if (motionAction?.Settings?.AccelerationSettings?.JointAccelerations == null)
				return motionAction?.SolvedSettings.AccelerationSettings;

			return motionAction.Settings.AccelerationSettings;
		}

		/// <summary>
		/// Invokes the first method with a matching name whose parameters accept the arguments, and
		/// returns its result with converted set. An empty method name returns data unchanged. When
		/// nothing matches, it returns null with converted false. Names are compared
		/// case-sensitively, and candidates are tried in the order GetRuntimeMethods returned them.
		/// </summary>
		internal static object ConvertObjects(string method, string nameSpace, List<object> data, out bool converted)
		{
			converted = false;
			if (string.IsNullOrEmpty(method)) return data;

			IEnumerable<MethodInfo> methods = Enumerable.Empty<MethodInfo>();

			// Get the arguments we are going to pass to the method.
			var    methodData      = new List<object>(data);
			object methodGenerator = null;

			// With a type name, only static methods are candidates and every data item is an
			// argument. A type that cannot be found leaves no candidates.
			if (!string.IsNullOrEmpty(nameSpace))
			{
				// Static methods of the named type.
				Type staticType = RENDALOR.Runtime.Client.Instance.Content.Find(nameSpace, null, Array.Empty<Assembly>());
				if (staticType != null)
				{
					if (!_runtimeMethodCache.TryGetValue(staticType, out MethodInfo[] staticMethods))
						_runtimeMethodCache[staticType] = staticMethods = staticType.GetRuntimeMethods().ToArray();

					methods = staticMethods.Where(m => m.IsStatic && m.Name.Equals(method));
				}
			}
			else if (methodData.Count > 0)
			{
				// The first item is the instance on which the method is invoked.
				methodGenerator = methodData[0];
				// Without a type name, the first item is the instance and the rest are arguments.
				// Static methods with the name are also candidates, and Invoke ignores the
				// instance for them.
				methodData      = methodData.Skip(1).ToList();

				var type = methodGenerator.GetType();
				if (!_runtimeMethodCache.TryGetValue(type, out MethodInfo[] instanceMethods))
					_runtimeMethodCache[type] = instanceMethods = type.GetRuntimeMethods().ToArray();

				methods = instanceMethods.Where(m => m.Name.Equals(method));
			}

			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] parameterInfos = m.GetParameters();
				int             optionalCount  = parameterInfos.Count(p => p.IsOptional);
				ParameterInfo param            = parameterInfos.FirstOrDefault(p => p.ParameterType.IsArray);

				// Check whether the count of provided arguments can be taken by the method.
				bool compatibleType;
				// A count is accepted when it matches exactly, when it falls between the required
				// count and the full count, or when the method has an array parameter. For
				// example, M(int a, int b = 1) accepts one or two arguments.
				if (methodData.Count == parameterInfos.Length)
					compatibleType = true;
				else if (optionalCount > 0
				      && parameterInfos.Length - optionalCount <= methodData.Count
				      && methodData.Count < parameterInfos.Length)
					compatibleType = true;
				else
					compatibleType = param != null;

				if (!compatibleType) continue;

				for (int x = 0; x < methodData.Count; x++)
				{
					// Arguments beyond the parameter list are checked against the last parameter.
					// A null argument fits only reference-type parameters, and a non-null argument
					// fits the parameter type or the element type of an array parameter.
					var p = x < parameterInfos.Length
						        ? parameterInfos[x]
						        : parameterInfos.Last();

					if (methodData[x] == null)
					{
						compatibleType = !p.ParameterType.IsValueType;
					}
					else
					{
						var argumentType = methodData[x].GetType().GetTypeInfo();
						compatibleType = p.ParameterType.GetTypeInfo().IsAssignableFrom(argumentType)
						              || p.ParameterType.IsArray
						              && p.ParameterType.GetElementType().GetTypeInfo().IsAssignableFrom(argumentType);
					}

					if (!compatibleType) break;
				}

				if (!compatibleType) continue;

				converted = true;

				// Omitted optional parameters are passed as missing, so that their defaults apply.
				if (optionalCount > 0)
				{
					// Filling the omitted slots with Type.Missing lets Invoke use their defaults.
					// When there are more arguments than parameters, the count is negative and
					// nothing is added.
					int missing = parameterInfos.Length - methodData.Count;
					for (int s = 0; s < missing; s++)
						methodData.Add(Type.Missing);
				}

				if (param != null)
				{
					// Packs everything from the last parameter slot onward into one array of the
					// element type. For example, M(string s, int[] xs) called with ["a", 1, 2, 3]
					// is invoked with ["a", new int[] {1, 2, 3}]. A lone item that is already an
					// int[] passes as it is, and ["a"] gets an empty int[] appended.
					int lastParam   = parameterInfos.Length - 1;
					int arrayLength = methodData.Count - lastParam;

					if (arrayLength > 0 && methodData[lastParam].GetType() != param.ParameterType)
					{
						Array array = Array.CreateInstance(param.ParameterType.GetElementType(), arrayLength);
						for (int y = lastParam, w = 0; y < methodData.Count; y++, w++)
							array.SetValue(methodData[y], w);

						// Remove the data from the collection which was used to create the array and its contents.
						methodData.RemoveRange(lastParam + 1, arrayLength - 1);
						methodData[lastParam] = array;
					}
					else if (arrayLength == 0)
						methodData.Add(Array.CreateInstance(param.ParameterType.GetElementType(), 0));
				}

				// Exceptions thrown inside the invoked method reach the caller wrapped in
				// TargetInvocationException.
				return m.Invoke(methodGenerator, methodData.ToArray());
			}


			return null;
		}

		internal static IEnumerable<IEnumerable<LanguageGraphVertex>> GetEligibibleTerminalCombinations(this IList<LanguageGraphVertex> terminals, LanguageGraph graph)
		{
			// Skip(1) drops the first subset that GetPowerSet yields. Iterating backwards means
			// RemoveAt does not shift subsets that have not been visited yet.
			List<IEnumerable<LanguageGraphVertex>> retVal = terminals
														   .GetPowerSet()
														   .Skip(1)
														   .ToList();

			// Cycle through all available combinations in descending order, dropping those whose
			// in-use entry edges do not form a complete pattern.
			List<LanguageGraphEdge> allEgressEdges;
			List<LanguageGraphVertex> container;
			int                     allowedRepeats;
			HashSet<LanguageGraphVertex>       distinctSources;
			bool                    isValid;
			
			for (int containerIndex = retVal.Count - 1;
				 containerIndex >= 0;
				 containerIndex--)
			{
				container = retVal[containerIndex].ToList();
				isValid   = true;

				// Single-vertex subsets are always kept.
				if (container.Count > 1)
				{
					allEgressEdges = container.SelectMany(v => graph.InEdges(v).Where(e => e.InUse)).ToList();
					distinctSources = new HashSet<LanguageGraphVertex>();
					allowedRepeats  = 0;

					foreach (LanguageGraphVertex source in allEgressEdges.Select(e => e.Source))
					{
						if (!distinctSources.Contains(source))
						{
							distinctSources.Add(source);
							continue;
						}

						Type baseType = source.TypeOverride?.BaseType ?? source.Type?.BaseType;
						// A source may feed several members only if it requires a method invoke or
						// its type derives directly from Enum. For example, if X and Y are both
						// fed by a plain source S, there are 2 edges, 1 distinct source and 0
						// allowed repeats, so the subset is dropped. If S is an enum, the repeat
						// is allowed and the subset is kept.
						if (source.RequiresMethodInvoke || baseType == typeof(Enum)) allowedRepeats++;
					}

					isValid = allEgressEdges.Count == distinctSources.Count
					       || allEgressEdges.Count == distinctSources.Count + allowedRepeats;
				}

				if (!isValid)
				{
					retVal.RemoveAt(containerIndex);
					continue;
				}

				// Kept subsets are reordered by executor and then by alias, which gives them a
				// stable order.
				retVal[containerIndex] = container
										.OrderBy(v => v.Function.Identity.Executor)
										.ThenBy(v => v.Function.Identity.Alias);
			}

			return retVal;
		}
		
		/// <summary>
		/// Only the first pair of in-use entry edges, one into each vertex, whose depths differ
		/// decides the result. The deeper edge's source is the candidate, and the result depends on
		/// how the shallower source connects back to it through its first in-edge. When the
		/// shallower source has no in-edges, the deeper source is returned and tier1Edge holds both
		/// edges. When no pair differs in depth, the result is null with an empty list.
		/// </summary>
		internal static LanguageGraphVertex SharedTier1Ancestor(this LanguageGraph graph, LanguageGraphVertex vertexA, LanguageGraphVertex vertexB,
		                                                        out List<LanguageGraphEdge> tier1Edge)
		{
			if (graph.TryGetInEdges(vertexA, out var inEdgesA))
			{
				foreach (LanguageGraphEdge edgeA in inEdgesA.Where(e => e.InUse))
				{
					if (!graph.TryGetInEdges(vertexB, out var inEdgesB)) continue;

					foreach (LanguageGraphEdge edgeB in inEdgesB.Where(e => e.InUse))
					{
						var depthA = edgeA.Depth;
						if (edgeA.Depth == edgeB.Depth) continue;

						LanguageGraphVertex[] concurrency = new LanguageGraphVertex[2];

						tier1Edge = new List<LanguageGraphEdge> {edgeA, edgeB};

						if (edgeA.Depth > edgeB.Depth)
						{
							concurrency[0] = edgeA.Source;
							if (graph.IsInEdgesEmpty(concurrency[1] = edgeB.Source)) return concurrency[0];
						}
						else
						{
							concurrency[0] = edgeB.Source;
							if (graph.IsInEdgesEmpty(concurrency[1] = edgeA.Source)) return concurrency[0];
						}

						// The IsInEdgesEmpty check above ensures concurrency[1] has an in-edge at
						// index 0 here. The edge kept in tier1Edge depends on how that in-edge's
						// depth compares with edgeA's depth.
						if (graph.InEdge(concurrency[1], 0).Depth <= depthA)
						{
							tier1Edge = new List<LanguageGraphEdge> {edgeA};
						}
						else
						{
							tier1Edge = new List<LanguageGraphEdge> {edgeB};
							concurrency[1] = edgeA.Source;
						}

						var concurrent = graph.InEdge(concurrency[1], 0).Source;

						// Returns concurrency[1] only when its first in-edge comes from
						// concurrency[0]; otherwise the result is null.
						return concurrent.Equals(concurrency[0])
							       ? concurrency[1]
							       : null;
					}
				}
			}

			tier1Edge = new List<LanguageGraphEdge>();
			return null;
		}

		internal static int UsedEntryEdges(this IEnumerable<LanguageGraphVertex> options, LanguageGraph graph)
		{
			int count = 0;
			foreach (LanguageGraphVertex vertex in options)
			{
				// Vertices without in-edges contribute 0 to the count.
				if (graph.TryGetInEdges(vertex, out var inEdges)) count += inEdges.Count(e => e.InUse);
			}

			return count;
		}

		internal static void RecursivelySetLanguage(this IHAL_MetaSyntaxArgument arg, MachineLanguage language)
		{
			arg.Language = language;

			// A complete argument is checked first, so an argument that is both complete and
			// compound has only its own pre- and post-syntax updated; its children are not
			// visited.
			var complete = arg as RENDALOR_MetaCompleteArgument;

			if (complete == null)
			{
				if (arg is IHAL_MetaCompoundArgument compound)
				{
					// Compound arguments pass the language down to every child recursively.
					foreach (var childArgument in compound.Values)
					{
						RecursivelySetLanguage(childArgument, language);
					}

					return;
				}

				return;
			}

			if (complete.PreSyntax != null)
				complete.PreSyntax.Language = language;

			if (complete.PostSyntax != null)
				complete.PostSyntax.Language = language;
		}

		public static IState GetInputState(this RENDALOR.Procedures.Actions.Action action, out object actor)
		{
			// The type tests run in this order and the first match wins. Any other action type
			// gives a null state and a null actor.
			actor = null;
			if (action is AssemblyAction assemblyAction)
			{
				actor = assemblyAction.Settings.Host;
				return new MechanismState(assemblyAction.Settings.Host, false, true);
			}

			if (action is MotionAction motionAction)
			{
				actor = motionAction.Actor;
				return new MechanismState(motionAction.Actor, true);
			}

			if (action is SignalAction signalAction)
			{
				actor = signalAction.Settings.Signal;
				return new ElectricSignalState(signalAction.Settings.Signal);
			}

			if (action is DirectMotionAction directMotionAction)
			{
				actor = directMotionAction.Settings.Actor;
				return new MechanismState(directMotionAction.Settings.Actor, true);
			}

			return null;
		}
	}
}
