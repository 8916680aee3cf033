/*
 * Captures a mechanism as an optional tool state, an optional array of joint states and an
 * optional motion space. It can be built from a live mechanism, from already-built parts, or from
 * a motion sample whose solved pose is re-expressed relative to a reference. TryAssign writes the
 * snapshot back onto a mechanism. It jogs the stored joint values directly when their count
 * matches the degrees of freedom, and otherwise solves inverse kinematics for the tool's world
 * location. Setters raise change notifications, and comparison goes through IsSimilarTo and
 * GetHashCode.
 */
using RENDALOR.Alerts;
using RENDALOR.Graphs;
using RENDALOR.Kinematics;
using RENDALOR.Kinematics.Solvers.Inverse;
using RENDALOR.Motion;
using RENDALOR.Motion.Discretization;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects.Mechanisms.Processes;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial;
using RENDALOR.Units;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Speed;
using Newtonsoft.Json;
using QuikGraph;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Unity.Resolution;
namespace RENDALOR.Objects.Mechanisms
{
    [DataContract]
    public class MechanismState : StateBase<Mechanism>, IMechanismState
    {
        private IToolState _tool;
        private IJointState[] _joints;
        private MotionSpace? _motionSpace;

        /// <summary>
        /// Unpacks a state into its tool, joints and notifications; a null state yields null for
        /// all three outputs.
        /// </summary>
        public static void GetProperties([Default(null)] IMechanismState state, out IToolState tool,
            out IJointState[] joint, out List<Alert> notification)
        {
            tool = state?.Tool;
            joint = state?.Joints;
            notification = state?.Notifications;
        }
        /// <summary>
        /// Leaves tool, joints and motion space null.
        /// </summary>
        protected MechanismState() : base(null, null, null, null)
        {
        }
        public MechanismState(Mechanism mechanism, bool includeJoints = true, bool includeEndEffector = true, MotionSpace? space = null, IEnumerable<Alert> notifications = null, DateTime? timestamp = null) : base(mechanism, null, notifications, timestamp)
        {
            // Wraps every joint of the source, passive ones included; with a null source the array
            // stays null.
            if (includeJoints)
                _joints = Source?.Joints
                    .Select<Joint, IJointState>(joint => new JointState(joint)).ToArray();
            if (includeEndEffector)
                _tool = Source.EndEffector is Tool t ? t.GetState() : Source.EndEffector != null
                    ? new ToolState(Source) : null;
            _motionSpace = space;
        }

        [JsonConstructor]
        public MechanismState(Mechanism mechanism, IJointState[] joints,
            IToolState tool, MotionSpace? motionSpace = null,
            IEnumerable<Alert> notifications = null,
            DateTime? timestamp = null) : base(mechanism, null, notifications, timestamp)
        {
            _tool = tool;
            // ToArray makes a new array, so later edits to the caller's array do not reach this
            // state.
            _joints = joints?.ToArray();
            _motionSpace = motionSpace;
        }
        internal MechanismState(Mechanism mechanism, Reference reference, Sample sample, MotionSpace? space = null) : base(mechanism)
        {
            _motionSpace = space;
            // Builds one joint state per sampled position, paired by index with the mechanism's
            // active joints, so the sample must hold no more values than there are active joints.
            var joints = new IJointState[sample.JointPositions.Count];
            for (int i = 0; i < sample.JointPositions.Count; i++)
                joints[i] = new JointState(mechanism.ActiveJoints[i], sample.JointPositions.ToMeasurement(i),
                    sample.SolvedMotionState.JointSpeeds.ToMeasurement(i),
                    sample.SolvedMotionState.JointAccelerations.ToMeasurement(i));
            _joints = joints;
            var position = sample.SolvedPosition;
            // The solved position is re-expressed relative to the reference only when the
            // reference's world location differs from identity; without a reference the frame is
            // the plain position.
            MatrixFrame referenceMatrix = reference != null
                ? reference.LocationInWorld() : MatrixFrame.Identity;
            if (!referenceMatrix.Equals(MatrixFrame.Identity))
                position = position.RelativeTo(referenceMatrix);
            var referenceFrame = reference != null
                ? new ReferencedFrame(reference, position, false)
                : new ReferencedFrame(position);
            _tool = new ToolState(mechanism, false, referenceFrame,
                sample.SolvedMotionState.PositionSpeed,
                sample.SolvedMotionState.OrientationSpeed,
                sample.SolvedMotionState.PositionAcceleration,
                sample.SolvedMotionState.OrientationAcceleration);
        }

        [DataMember]
        public IToolState Tool
        {
            get => _tool;
            protected set
            {
                if (Equals(_tool, value))
                    return;
                _tool = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsValid));
            }
        }

        [DataMember]
        public IJointState[] Joints
        {
            get => _joints;
            protected set
            {
                if (Equals(_joints, value))
                    return;
                _joints = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsValid));
            }
        }

        [DataMember]
        public MotionSpace? MotionSpace
        {
            get => _motionSpace;
            protected set
            {
                if (Equals(_motionSpace, value))
                    return;
                _motionSpace = value;
                OnPropertyChanged();
            }
        }

        public override bool IsValid
        {
            get
            {
                // A valid tool is enough; otherwise any non-null joint array, even an empty one,
                // counts as valid.
                if (Tool?.IsValid ?? false)
                    return true;
                else return Joints != null;
            }
        }

        public override bool TryAssign(Mechanism item)
        {
            // Builds a new kinematic graph on every call; use the overload to reuse one.
            return TryAssign(item, new KinematicGraph(item));
        }
        public bool TryAssign(Mechanism item, KinematicGraph kinematicGraph)
        {
            // The joint path needs exactly one stored joint per degree of freedom. For example,
            // six stored active joints on a 6-DoF mechanism give six positions, indexed into
            // ActiveJoints by j.
            if (Joints != null && item.DegreesOfFreedom == Joints.Length)
            {
                var j = 0;
                var positions = new List<double>(item.DegreesOfFreedom);
                var velocities = new List<double>(item.DegreesOfFreedom);
                var accelerations = new List<double>(item.DegreesOfFreedom);
                // Passive joints are skipped; a joint with no source is treated as active.
                foreach (var joint in Joints.Where(joint => !(joint.Source?.IsPassive ?? false)))
                {
                    var js = joint;
                    var active = item.ActiveJoints[j];
                    positions.Add(js.Position.Value);
                    // One missing velocity sets the whole list to null, and the null-conditional
                    // Add keeps it null for later joints. So if the third joint lacks a velocity,
                    // JointSpeeds receives a null array. Accelerations follow the same rule.
                    switch (js.Velocity?.Value)
                    {
                        case null:
                            velocities = null;
                            break;
                        default:
                            velocities?.Add(js.Velocity.Value);
                            break;
                    }
                    switch (js.Acceleration?.Value)
                    {
                        case null:
                            accelerations = null;
                            break;
                        default:
                            accelerations?.Add(js.Acceleration.Value);
                            break;
                    }
                    j++;
                }
                item.Jog(new JointPositions(item.ActiveJoints, positions.ToArray(), true),
                    kinematicGraph ?? new KinematicGraph(item),
                        new JointSpeeds(item.ActiveJoints, velocities?.ToArray(), true),
                            new JointAccelerations(item.ActiveJoints, accelerations?.ToArray(), true));
                return true;
            }
            else if (!Equals(Tool, null))
            {
                // Starts from joint positions with no values and solves for the tool end point's
                // world location, then jogs to that solution.
                var solution = new JointPositions(item.ActiveJoints, null, true);
                kinematicGraph = kinematicGraph ?? new KinematicGraph(item);
                var jogSolution = kinematicGraph.SolveInverseKinematics(solution,
                    Tool.EndPointPosition.LocationInWorld(), out InverseSolverResults results);
                item.Jog(jogSolution, kinematicGraph);
                return true;
            }
            // With neither matching joints nor a tool, the mechanism is left untouched.
            return false;
        }

        /// <summary>
        /// A non-Mechanism argument becomes null through the as cast.
        /// </summary>
        bool IState.TryAssign(object item) => TryAssign(item as Mechanism);

        public override bool IsSimilarTo(IState other)
        {
            if (other is MechanismState state)
            {
                // Joints are compared element by element, and a null array only matches another
                // null array.
                return base.IsSimilarTo(other) &&
                    Equals(Tool, state.Tool) &&
                    (Joints == null ? state.Joints == null : state.Joints != null && Joints.SequenceEqual(state.Joints)) &&
                    Equals(MotionSpace, state.MotionSpace);
            }
            return false;
        }
        public override int GetHashCode()
        {
            // Mixes the parts with the multiplier 397; the joint array contributes its reference
            // hash, and a null motion space contributes 0.
            return (((base.GetHashCode() * 397)
                ^ (Tool?.GetHashCode() ?? 0)) * 397
                ^ (Joints?.GetHashCode() ?? 0)) * 397
                ^ MotionSpace.GetHashCode();
        }
    }
}
