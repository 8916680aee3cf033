using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Kinematics;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Motion.Geometry;
using RENDALOR.Motion.Planning;
using RENDALOR.Motion.Settings;
using RENDALOR.Motion.Validation;
using RENDALOR.Numerics;
using RENDALOR.Objects;
using RENDALOR.Spatial;
using RENDALOR.Units.Acceleration;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using RENDALOR.Units.Speed;
using RENDALOR.Units.Time;
using Newtonsoft.Json;

namespace RENDALOR.Motion.Discretization
{
    /// <summary>
    /// A point of a motion: its parameter on the motion geometry, its time, the programmed and
    /// solved positions of the actor, its joint positions, the displacement from the preceding
    /// sample and the admissible and solved motion states.
    /// </summary>
    [DataContract]
    public class Sample : IEquatable<Sample>
    {
        #region Constructors

        /// <summary>
        /// Creates a sample on a motion geometry from its target; the joint positions are set once
        /// the target is solved by inverse kinematics.
        /// </summary>
        /// <param name="kinematicActor">The kinematic graph moved by the motion.</param>
        /// <param name="parameter">The parameter of the sample on the motion geometry, in [0, 1].</param>
        /// <param name="motionSpace">The space of the motion at the sample.</param>
        /// <param name="kinematicTarget">The target of the sample, in world coordinates.</param>
        /// <param name="solvedPosition">The position of the actor's end point, in world coordinates.</param>
        /// <param name="reference">The reference of the target, if any.</param>
        /// <param name="programmedReferencePosition">The position of the reference.</param>
        /// <param name="solvedRelativePosition">The solved position relative to the reference.</param>
        /// <param name="actorBasePosition">The position of the base of the actor, if it moves.</param>
        public Sample(KinematicGraph kinematicActor, double parameter, MotionSpace motionSpace, Target kinematicTarget,
            MatrixFrame solvedPosition, Reference reference, MatrixFrame programmedReferencePosition,
            MatrixFrame solvedRelativePosition, MatrixFrame actorBasePosition)
        {
            KinematicActor = kinematicActor;
            Parameter = parameter;
            MotionSpace = motionSpace;
            KinematicTarget = kinematicTarget;
            SolvedPosition = solvedPosition;
            Reference = reference;
            ProgrammedReferencePosition = programmedReferencePosition;
            SolvedRelativePosition = solvedRelativePosition;
            ActorBasePosition = actorBasePosition;
            JointPositions = kinematicTarget?.Frame?.JointFrame;
            // A joint target programs the position it reaches; a Cartesian target its own frame.
            ProgrammedPosition = kinematicTarget?.Frame?.CartesianFrame?.Frame ?? solvedPosition;
            ProgrammedRelativePosition = programmedReferencePosition == null || ProgrammedPosition == null
                ? ProgrammedPosition
                : ProgrammedPosition.RelativeTo(programmedReferencePosition);
        }

        /// <summary>
        /// Creates a sample from known positions.
        /// </summary>
        /// <param name="kinematicActor">The kinematic graph moved by the motion.</param>
        /// <param name="parameter">The parameter of the sample on the motion geometry, in [0, 1].</param>
        /// <param name="motionSpace">The space of the motion at the sample.</param>
        /// <param name="programmedPosition">The programmed position, in world coordinates.</param>
        /// <param name="solvedPosition">The solved position, in world coordinates; the programmed one if null.</param>
        /// <param name="reference">The reference of the positions, if any.</param>
        /// <param name="programmedReferencePosition">The position of the reference.</param>
        /// <param name="actorBasePosition">The position of the base of the actor, if it moves.</param>
        /// <param name="jointPositions">The joint positions of the actor.</param>
        public Sample(KinematicGraph kinematicActor, double parameter, MotionSpace motionSpace, MatrixFrame programmedPosition,
            MatrixFrame solvedPosition, Reference reference, MatrixFrame programmedReferencePosition,
            MatrixFrame actorBasePosition, JointPositions jointPositions)
        {
            KinematicActor = kinematicActor;
            Parameter = parameter;
            MotionSpace = motionSpace;
            ProgrammedPosition = programmedPosition;
            SolvedPosition = solvedPosition ?? programmedPosition;
            Reference = reference;
            ProgrammedReferencePosition = programmedReferencePosition;
            ActorBasePosition = actorBasePosition;
            JointPositions = jointPositions;
            ProgrammedRelativePosition = programmedReferencePosition == null || ProgrammedPosition == null
                ? ProgrammedPosition
                : ProgrammedPosition.RelativeTo(programmedReferencePosition);
            SolvedRelativePosition = programmedReferencePosition == null || SolvedPosition == null
                ? SolvedPosition
                : SolvedPosition.RelativeTo(programmedReferencePosition);
        }

        /// <summary>
        /// Copies a sample; the positions, motion states and splines are shared, the
        /// notifications list and displacements are copied.
        /// </summary>
        /// <param name="clonee">The sample to copy.</param>
        public Sample(Sample clonee)
        {
            KinematicActor = clonee.KinematicActor;
            Parameter = clonee.Parameter;
            Index = clonee.Index;
            Time = clonee.Time;
            MotionSpace = clonee.MotionSpace;
            KinematicTarget = clonee.KinematicTarget;
            Reference = clonee.Reference;
            ProgrammedPosition = clonee.ProgrammedPosition;
            SolvedPosition = clonee.SolvedPosition;
            ProgrammedRelativePosition = clonee.ProgrammedRelativePosition;
            SolvedRelativePosition = clonee.SolvedRelativePosition;
            ProgrammedReferencePosition = clonee.ProgrammedReferencePosition;
            ActorBasePosition = clonee.ActorBasePosition;
            JointPositions = clonee.JointPositions;
            JointDisplacements = clonee.JointDisplacements?.ToArray();
            PositionDisplacement = clonee.PositionDisplacement;
            OrientationDisplacement = clonee.OrientationDisplacement;
            JointSpeedDisplacements = clonee.JointSpeedDisplacements?.ToArray();
            JointAccelerationDisplacements = clonee.JointAccelerationDisplacements?.ToArray();
            PositionSpeedDisplacement = clonee.PositionSpeedDisplacement;
            OrientationSpeedDisplacement = clonee.OrientationSpeedDisplacement;
            PositionAccelerationDisplacement = clonee.PositionAccelerationDisplacement;
            OrientationAccelerationDisplacement = clonee.OrientationAccelerationDisplacement;
            AdmissibleMotionState = clonee.AdmissibleMotionState;
            SolvedMotionState = clonee.SolvedMotionState;
            MotionSplines = clonee.MotionSplines;
            Notifications = clonee.Notifications?.ToList();
            NotificationLevel = clonee.NotificationLevel;
        }

        [JsonConstructor]
        private Sample()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The kinematic graph moved by the motion.
        /// </summary>
        public KinematicGraph KinematicActor { get; private set; }

        /// <summary>
        /// The parameter of the sample on the motion geometry, in [0, 1].
        /// </summary>
        [DataMember]
        public double Parameter { get; internal set; }

        /// <summary>
        /// The index of the sample in its timeline.
        /// </summary>
        [DataMember]
        public int Index { get; internal set; }

        /// <summary>
        /// The time of the sample from the start of its motion.
        /// </summary>
        [DataMember]
        public Seconds Time { get; set; }

        /// <summary>
        /// The space of the motion at the sample.
        /// </summary>
        [DataMember]
        public MotionSpace MotionSpace { get; internal set; }

        /// <summary>
        /// The target of the sample, in world coordinates.
        /// </summary>
        public Target KinematicTarget { get; internal set; }

        /// <summary>
        /// The reference of the target, if any.
        /// </summary>
        [DataMember]
        public Reference Reference { get; internal set; }

        /// <summary>
        /// The programmed position of the actor's end point, in world coordinates.
        /// </summary>
        [DataMember]
        public MatrixFrame ProgrammedPosition { get; internal set; }

        /// <summary>
        /// The solved position of the actor's end point, in world coordinates.
        /// </summary>
        [DataMember]
        public MatrixFrame SolvedPosition { get; internal set; }

        /// <summary>
        /// The programmed position relative to the reference.
        /// </summary>
        [DataMember]
        public MatrixFrame ProgrammedRelativePosition { get; internal set; }

        /// <summary>
        /// The solved position relative to the reference.
        /// </summary>
        [DataMember]
        public MatrixFrame SolvedRelativePosition { get; internal set; }

        /// <summary>
        /// The position of the reference.
        /// </summary>
        [DataMember]
        public MatrixFrame ProgrammedReferencePosition { get; internal set; }

        /// <summary>
        /// The position of the base of the actor, when it moves.
        /// </summary>
        [DataMember]
        public MatrixFrame ActorBasePosition { get; internal set; }

        /// <summary>
        /// The joint positions of the actor.
        /// </summary>
        [DataMember]
        public JointPositions JointPositions { get; internal set; }

        /// <summary>
        /// The joint displacements from the preceding sample.
        /// </summary>
        [DataMember]
        public double[] JointDisplacements
        {
            // None until computed: zero for every joint, as for the first sample of a motion.
            get => _jointDisplacements ?? (_jointDisplacements = JointPositions != null ? new double[JointPositions.Count] : null);
            internal set => _jointDisplacements = value;
        }

        private double[] _jointDisplacements;

        /// <summary>
        /// The displacement of the end point from the preceding sample.
        /// </summary>
        [DataMember]
        public m PositionDisplacement { get; internal set; }

        /// <summary>
        /// The rotation of the end point from the preceding sample.
        /// </summary>
        [DataMember]
        public rad OrientationDisplacement { get; internal set; }

        /// <summary>
        /// The changes of the joint speeds from the preceding sample.
        /// </summary>
        [DataMember]
        public double[] JointSpeedDisplacements
        {
            // None until computed: zero for every joint, as for the first sample of a motion.
            get => _jointSpeedDisplacements ?? (_jointSpeedDisplacements = JointPositions != null ? new double[JointPositions.Count] : null);
            internal set => _jointSpeedDisplacements = value;
        }

        private double[] _jointSpeedDisplacements;

        /// <summary>
        /// The changes of the joint accelerations from the preceding sample.
        /// </summary>
        [DataMember]
        public double[] JointAccelerationDisplacements
        {
            // None until computed: zero for every joint, as for the first sample of a motion.
            get => _jointAccelerationDisplacements ?? (_jointAccelerationDisplacements = JointPositions != null ? new double[JointPositions.Count] : null);
            internal set => _jointAccelerationDisplacements = value;
        }

        private double[] _jointAccelerationDisplacements;

        /// <summary>
        /// The change of the end point speed from the preceding sample.
        /// </summary>
        [DataMember]
        public m_s PositionSpeedDisplacement { get; internal set; }

        /// <summary>
        /// The change of the end point rotation speed from the preceding sample.
        /// </summary>
        [DataMember]
        public rad_s OrientationSpeedDisplacement { get; internal set; }

        /// <summary>
        /// The change of the end point acceleration from the preceding sample.
        /// </summary>
        [DataMember]
        public m_s2 PositionAccelerationDisplacement { get; internal set; }

        /// <summary>
        /// The change of the end point rotation acceleration from the preceding sample.
        /// </summary>
        [DataMember]
        public rad_s2 OrientationAccelerationDisplacement { get; internal set; }

        /// <summary>
        /// Whether the actor moves between the preceding sample and this one.
        /// </summary>
        public bool HasDisplacement => (JointDisplacements != null && JointDisplacements.Any(d => d != 0d))
                                       || PositionDisplacement.Value != 0d || OrientationDisplacement.Value != 0d;

        /// <summary>
        /// The speed and acceleration limits at the sample.
        /// </summary>
        [DataMember]
        public MotionState AdmissibleMotionState { get; set; }

        /// <summary>
        /// The speeds and accelerations solved at the sample.
        /// </summary>
        [DataMember]
        public MotionState SolvedMotionState { get; set; }

        /// <summary>
        /// The splines of the motion at the sample.
        /// </summary>
        public MotionSplines MotionSplines { get; set; }

        /// <summary>
        /// The alerts raised while solving the sample.
        /// </summary>
        [DataMember]
        public List<Alert> Notifications { get; private set; } = new List<Alert>();

        /// <summary>
        /// The highest level of the notifications.
        /// </summary>
        public AlertLevel NotificationLevel { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Copies the sample.
        /// </summary>
        public Sample Clone() => new Sample(this);

        /// <summary>
        /// Refreshes the notification level after the notifications changed.
        /// </summary>
        public void OnNotificationsUpdated()
        {
            NotificationLevel = Notifications?.GetHighestNotificationSeverity() ?? AlertLevel.None;
        }

        /// <summary>
        /// The solved position and joint positions of the sample.
        /// </summary>
        public CompositeFrame GetPositionAsCompositeFrame()
        {
            return new CompositeFrame(new ReferencedFrame(SolvedPosition), JointPositions, null);
        }

        /// <summary>
        /// Stores the result of the inverse kinematics of the sample's target.
        /// </summary>
        internal void UpdateFromInverseKinematics(JointPositions jointPositions, MatrixFrame solvedPosition, MatrixFrame solvedRelativePosition, List<Alert> alerts)
        {
            JointPositions = jointPositions;
            SolvedPosition = solvedPosition;
            SolvedRelativePosition = solvedRelativePosition;
            Notifications = alerts ?? new List<Alert>();
            OnNotificationsUpdated();
        }

        /// <summary>
        /// Computes the joint displacements and the end point displacement from the preceding sample.
        /// </summary>
        /// <param name="previous">The preceding sample.</param>
        /// <param name="keepSign">Whether joint displacements keep their sign.</param>
        internal void UpdateDisplacements(Sample previous, bool keepSign)
        {
            JointDisplacements = KinematicEquations.GetJointDisplacements(previous, this, keepSign);

            if (previous?.SolvedPosition == null || SolvedPosition == null)
            {
                PositionDisplacement = (m)0d;
                OrientationDisplacement = (rad)0d;
                return;
            }

            PositionDisplacement = previous.SolvedPosition.Position.DistanceTo(SolvedPosition.Position);
            OrientationDisplacement = new QuaternionFrame(previous.SolvedPosition).Rotation.DistanceTo(new QuaternionFrame(SolvedPosition).Rotation);
        }

        /// <summary>
        /// Computes the changes of the solved speeds and accelerations from the preceding sample.
        /// </summary>
        /// <param name="previous">The preceding sample.</param>
        internal void UpdateMotionDisplacements(Sample previous)
        {
            var from = previous.SolvedMotionState;
            var to = SolvedMotionState;

            JointSpeedDisplacements = to.JointSpeeds.Values.Select((v, i) => v - from.JointSpeeds.Values[i]).ToArray();
            JointAccelerationDisplacements = to.JointAccelerations.Values.Select((v, i) => v - from.JointAccelerations.Values[i]).ToArray();
            PositionSpeedDisplacement = (m_s)(to.PositionSpeed.Value - from.PositionSpeed.Value);
            OrientationSpeedDisplacement = (rad_s)(to.OrientationSpeed.Value - from.OrientationSpeed.Value);
            PositionAccelerationDisplacement = (m_s2)(to.PositionAcceleration.Value - from.PositionAcceleration.Value);
            OrientationAccelerationDisplacement = (rad_s2)(to.OrientationAcceleration.Value - from.OrientationAcceleration.Value);
        }

        /// <summary>
        /// Sets the solved time step from the preceding sample's time.
        /// </summary>
        /// <param name="previous">The preceding sample.</param>
        internal void UpdateDeltaTime(Sample previous)
        {
            if (SolvedMotionState != null)
                SolvedMotionState.DeltaTime = Time - previous.Time;
        }

        /// <summary>
        /// Interpolates two samples of a trajectory at a time between theirs.
        /// </summary>
        /// <param name="kinematicActor">The kinematic graph moved by the motion.</param>
        /// <param name="preceding">The sample before the time.</param>
        /// <param name="precedingParameter">The lower bound of the interpolation, as found by the timeline.</param>
        /// <param name="subsequentParameter">The upper bound of the interpolation, as found by the timeline.</param>
        /// <param name="subsequent">The sample after the time.</param>
        /// <param name="time">The time to interpolate at.</param>
        /// <param name="solve">Whether the position is solved by forward kinematics rather than interpolated.</param>
        public static Sample Interpolate(KinematicGraph kinematicActor, Sample preceding, double precedingParameter,
            double subsequentParameter, Sample subsequent, Seconds time, bool solve = false)
        {
            var span = subsequent.Time.Value - preceding.Time.Value;
            var fraction = span > 0 ? (time.Value - preceding.Time.Value) / span : 0d;
            fraction = Math.Max(0d, Math.Min(1d, fraction));

            // The fraction of the interval is taken from the times of the samples, and the
            // parameter of the result lies between theirs at that fraction.
            var sample = Interpolate(kinematicActor, preceding, subsequent, fraction, solve);
            sample.Parameter = Numerics.Helpers.Interpolate(fraction, preceding.Parameter, subsequent.Parameter);
            sample.Time = time;
            return sample;
        }

        /// <summary>
        /// Interpolates two samples at a parameter between theirs.
        /// </summary>
        /// <param name="from">The sample before the parameter.</param>
        /// <param name="parameter">The parameter on the motion geometry; with <paramref name="isPathParameter"/> false, the fraction of the interval.</param>
        /// <param name="to">The sample after the parameter; none returns a copy of the first.</param>
        /// <param name="isPathParameter">Whether the parameter is a parameter of the motion geometry.</param>
        /// <param name="solve">Whether the position is solved by forward kinematics rather than interpolated.</param>
        public static Sample InterpolateSpline(Sample from, double parameter, Sample to, bool isPathParameter = true, bool solve = false)
        {
            if (to == null)
                return from.Clone();

            var fraction = parameter;

            if (isPathParameter)
            {
                var span = to.Parameter - from.Parameter;
                fraction = span > 0 ? (parameter - from.Parameter) / span : 0d;
            }

            fraction = Math.Max(0d, Math.Min(1d, fraction));

            var sample = Interpolate(from.KinematicActor ?? to.KinematicActor, from, to, fraction, solve);
            sample.Parameter = isPathParameter ? parameter : Numerics.Helpers.Interpolate(fraction, from.Parameter, to.Parameter);
            sample.Time = Numerics.Helpers.Interpolate(fraction, from.Time.Value, to.Time.Value);
            return sample;
        }

        /// <summary>
        /// Interpolates two consecutive samples at a time on the splines of the first one.
        /// </summary>
        /// <param name="from">The sample the interval starts at.</param>
        /// <param name="startTime">The time the interval starts at on the splines.</param>
        /// <param name="to">The sample the interval ends at.</param>
        /// <param name="time">The time to interpolate at on the splines.</param>
        public static Sample InterpolateSpline(Sample from, double startTime, Sample to, Seconds time)
        {
            var duration = from.MotionSplines?.JointPositionSplines?.CubicPolynomials?.FirstOrDefault()?.Duration.Value ?? 0d;
            var fraction = duration > 0 ? (time.Value - startTime) / duration : 0d;
            fraction = Math.Max(0d, Math.Min(1d, fraction));

            var sample = Interpolate(from.KinematicActor ?? to.KinematicActor, from, to, fraction, false);

            if (from.MotionSplines?.JointPositionSplines != null)
            {
                var jointValues = from.MotionSplines.GetJointValuesAt((Seconds)(time.Value - startTime), out _, out _);
                sample.JointPositions = new JointPositions(from.JointPositions);
                sample.JointPositions.SetValues(jointValues, false);
            }

            sample.Parameter = Numerics.Helpers.Interpolate(fraction, from.Parameter, to.Parameter);
            sample.Time = time;
            return sample;
        }

        private static Sample Interpolate(KinematicGraph kinematicActor, Sample from, Sample to, double fraction, bool solve)
        {
            var sample = new Sample(from)
            {
                KinematicActor = kinematicActor,
                Notifications = new List<Alert>(),
                NotificationLevel = AlertLevel.None,
            };

            if (from.JointPositions != null && to.JointPositions != null)
            {
                sample.JointPositions = from.JointPositions.Clone();
                sample.JointPositions.InterpolateValues(fraction, from.JointPositions, to.JointPositions, false);
            }

            if (from.AdmissibleMotionState != null && to.AdmissibleMotionState != null)
                sample.AdmissibleMotionState = MotionState.Interpolate(fraction, from.AdmissibleMotionState, to.AdmissibleMotionState);

            if (from.SolvedMotionState != null && to.SolvedMotionState != null)
                sample.SolvedMotionState = MotionState.Interpolate(fraction, from.SolvedMotionState, to.SolvedMotionState);

            sample.ProgrammedPosition = InterpolateFrame(from.ProgrammedPosition, to.ProgrammedPosition, fraction);
            sample.ProgrammedReferencePosition = InterpolateFrame(from.ProgrammedReferencePosition, to.ProgrammedReferencePosition, fraction);
            sample.ProgrammedRelativePosition = InterpolateFrame(from.ProgrammedRelativePosition, to.ProgrammedRelativePosition, fraction);
            sample.ActorBasePosition = InterpolateFrame(from.ActorBasePosition, to.ActorBasePosition, fraction);

            if (solve && kinematicActor != null && sample.JointPositions != null)
            {
                // The end point reached by the interpolated joint positions replaces the
                // interpolated position.
                var settings = new ForwardSolverSettings(kinematicActor, sample.JointPositions, null, false);

                if (sample.ActorBasePosition != null)
                    settings.RootFrame = new DualQuaternion(sample.ActorBasePosition);

                kinematicActor.ForwardSolver.Solve<MatrixFrame>(settings, out var results);

                sample.SolvedPosition = kinematicActor.HasStationaryTool
                    ? results.GetEndPoint<MatrixFrame>(results.KinematicGraph.MechanicalGroups.FirstOrDefault(m => m.IsActive))
                    : results.GetEndPoint<MatrixFrame>(kinematicActor);
                sample.SolvedRelativePosition = sample.ProgrammedReferencePosition == null
                    ? sample.SolvedPosition
                    : sample.SolvedPosition.RelativeTo(sample.ProgrammedReferencePosition);
            }
            else
            {
                sample.SolvedPosition = InterpolateFrame(from.SolvedPosition, to.SolvedPosition, fraction);
                sample.SolvedRelativePosition = InterpolateFrame(from.SolvedRelativePosition, to.SolvedRelativePosition, fraction);
            }

            return sample;
        }

        private static MatrixFrame InterpolateFrame(MatrixFrame from, MatrixFrame to, double fraction)
        {
            if (from == null || to == null)
                return from ?? to;

            return MatrixFrame.Interpolate(from, to, fraction);
        }

        /// <summary>
        /// Compares the sample with another and gathers all mismatches; returns true only when
        /// none were found.
        /// </summary>
        public bool Validate(string parentIdentifier, Sample other, TestTolerances testTolerances, out List<Exception> exceptions)
        {
            exceptions = new List<Exception>();

            if (other == null)
            {
                exceptions.Add(new Exception($"{parentIdentifier}, expected a sample but found null."));
                return false;
            }

            if (!Validation.Helpers.ValidateValue(parentIdentifier + ".Parameter", Parameter, other.Parameter, testTolerances.SampleParameterPrecision, out var currentExceptions))
                exceptions.AddRange(currentExceptions);

            if (!Validation.Helpers.ValidateSpace(parentIdentifier + ".MotionSpace", MotionSpace, other.MotionSpace, out currentExceptions))
                exceptions.AddRange(currentExceptions);

            if (!Validation.Helpers.ValidateReference(parentIdentifier + ".Reference", Reference, other.Reference, out currentExceptions))
                exceptions.AddRange(currentExceptions);

            if (!Validation.Helpers.ValidateMatrixFrame(parentIdentifier + ".SolvedPosition", SolvedPosition, other.SolvedPosition, testTolerances.PositionTolerance, testTolerances.RotationTolerance, out currentExceptions))
                exceptions.AddRange(currentExceptions);

            if (!Validation.Helpers.ValidateMatrixFrame(parentIdentifier + ".SolvedRelativePosition", SolvedRelativePosition, other.SolvedRelativePosition, testTolerances.PositionTolerance, testTolerances.RotationTolerance, out currentExceptions))
                exceptions.AddRange(currentExceptions);

            if (!Validation.Helpers.ValidateJointPositions(parentIdentifier + ".JointPositions", JointPositions, other.JointPositions, testTolerances.JointPositionsTolerance, out currentExceptions))
                exceptions.AddRange(currentExceptions);

            if (!Validation.Helpers.ValidateAlerts(parentIdentifier + ".Notifications", Notifications, other.Notifications, out currentExceptions))
                exceptions.AddRange(currentExceptions);

            return exceptions.Count == 0;
        }

        /// <summary>
        /// Samples are equal when they lie at the same time and parameter with the same joint
        /// positions and solved position.
        /// </summary>
        public bool Equals(Sample other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;

            return Parameter.Equals(other.Parameter)
                   && Time.Equals(other.Time)
                   && MotionSpace == other.MotionSpace
                   && Equals(JointPositions, other.JointPositions)
                   && Equals(SolvedPosition, other.SolvedPosition);
        }

        public override bool Equals(object obj) => Equals(obj as Sample);

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = Parameter.GetHashCode();
                hashCode = (hashCode * 397) ^ Time.Value.GetHashCode();
                hashCode = (hashCode * 397) ^ (int)MotionSpace;
                return hashCode;
            }
        }

        #endregion
    }
}
