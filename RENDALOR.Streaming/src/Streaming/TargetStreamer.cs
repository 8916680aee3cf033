/*
 * Streams motion targets to a controller: the target provider is polled, either on a timed loop or
 * each time the controller reports a new state. Each target is turned into a next joint state near
 * the current one, which is sent through the controller's state setter. Cartesian targets are
 * first moved toward by one step along a straight line and solved with inverse kinematics; joint
 * targets skip that step. The step size comes from the motion speeds and the delay. Motion
 * settings and the target provider sit behind a reader-writer lock, because the streaming loop or
 * event handler reads them while callers may replace them.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Alerts;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Control;
using RENDALOR.Control.Subsystems.Communication;
using RENDALOR.Helpers;
using RENDALOR.Kinematics;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Kinematics.Solvers.Inverse;
using RENDALOR.Kinematics.Solvers.Inverse.Constraints;
using RENDALOR.Motion;
using RENDALOR.Motion.Geometry;
using RENDALOR.Motion.Settings;
using RENDALOR.Motion.Settings.Kinematics;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Spatial;
using RENDALOR.Streaming.Providers;
using RENDALOR.Units;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Speed;
using RENDALOR.Units.Time;
using static RENDALOR.Helpers.AsyncHelpers;
using length = RENDALOR.Units.Length;
using time = RENDALOR.Units.Time;

// Allowed in this file:
#pragma warning disable CS1998 // Async method lacks 'await' operators and will run synchronously

namespace RENDALOR.Streaming
{
    public partial class TargetStreamer : ITargetStreamer
    {
        protected const string StreamerSuite = "{71937678-8FAC-4A4D-BB65-3D0662E30974}";
        protected const string StreamerFactorySet = "{5A0D1F6B-6B56-4900-9CB1-3E11379A805B}";

        private readonly IJointSpeed[] _nullJointSpeeds;
        private readonly IJointAcceleration[] _nullJointAccelerations;

        /// <summary>
        /// Reuses the cached streamer unless none exists or it belongs to another controller.
        /// Settings are replaced only when new ones are given, so passing null keeps the current
        /// ones. Setting IsTriggered can restart a running stream before ToggleTargetStreaming
        /// applies the run flag.
        /// </summary>
        public static void CreateTargetStreamer([Cached(true), Hidden] ref TargetStreamer streamer,
            Controller controller, ITargetProvider targetProvider,
            [Default(null)] MotionSettings motionSettings, [Default(null)] Time tick, [Default(false)] bool triggered,
            bool run)
        {
            if (streamer == null || streamer.Controller != controller)
                streamer = new TargetStreamer(controller, motionSettings);

            if (motionSettings != null)
                streamer.MotionSettings = motionSettings;

            streamer.TargetProvider = targetProvider;
            streamer.Delay = tick;
            streamer.IsTriggered = triggered;
            streamer.ToggleTargetStreaming(run);
        }

        /// <summary>
        /// Binds the streamer to the subsystems registered with the controller and to the first
        /// mechanism it controls; without settings, default motion settings are used.
        /// </summary>
        public TargetStreamer(Controller controller, MotionSettings motionSettings)
        {
            _motionAccess = new ReaderWriterLockSlim();
            _motionSettings = motionSettings ?? new MotionSettings();

            Controller = controller;
            StateSetter = controller.SubsystemManager.TryGetSubsystem<ISettableStateSubsystem>(out var setter) ? setter : null;
            StateGetter = controller.SubsystemManager.TryGetSubsystem<IGettableStateSubsystem>(out var getter) ? getter : null;
            ReceivingSubsystem = controller.SubsystemManager.TryGetSubsystem<IStateReceivingSubsystem>(out var receiver) ? receiver : null;

            var mechanism = controller.Controlled.OfType<Mechanism>().FirstOrDefault();
            // A mechanism that is already a KinematicGraph is used as it is; otherwise it is
            // wrapped. With no mechanism, Mechanism stays null.
            Mechanism = mechanism as KinematicGraph ?? (mechanism != null ? new KinematicGraph(mechanism) : null);

            // These arrays hold only nulls, sized to the active joint count, so every sent joint
            // state carries no speed or acceleration.
            _nullJointSpeeds = new IJointSpeed[Mechanism?.ActiveJoints.Count ?? 0];
            _nullJointAccelerations = new IJointAcceleration[Mechanism?.ActiveJoints.Count ?? 0];
        }

        public IController Controller { get; }

        public ISettableStateSubsystem StateSetter { get; }
        public IGettableStateSubsystem StateGetter { get; }
        public IStateReceivingSubsystem ReceivingSubsystem { get; }
        public KinematicGraph Mechanism { get; }

        public bool IsStreaming { get; private set; }

        private bool _isTriggered;

        public bool IsTriggered
        {
            get => _isTriggered;
            // Streaming mode is chosen only when streaming starts. Stopping and starting again
            // applies the new mode to a stream that is already running.
            set
            {
                _isTriggered = value;

                if (!IsStreaming)
                    return;

                ToggleTargetStreaming(false);
                ToggleTargetStreaming(true);
            }
        }

        /// <summary>
        /// Seconds between timed sends. It is also the time step used to size each motion step.
        /// </summary>
        public Time Delay { get; set; }

        private readonly ReaderWriterLockSlim _motionAccess;

        private MotionSettings _motionSettings;

        public MotionSettings MotionSettings
        {
            get
            {
                try
                {
                    _motionAccess.EnterReadLock();
                    return _motionSettings;
                }
                finally
                {
                    _motionAccess.ExitReadLock();
                }
            }
            set
            {
                try
                {
                    _motionAccess.EnterWriteLock();
                    _motionSettings = value;
                }
                finally
                {
                    _motionAccess.ExitWriteLock();
                }
            }
        }

        private ITargetProvider _targetProvider;

        public ITargetProvider TargetProvider
        {
            get
            {
                try
                {
                    _motionAccess.EnterReadLock();
                    return _targetProvider;
                }
                finally
                {
                    _motionAccess.ExitReadLock();
                }
            }
            set
            {
                if (_targetProvider == value)
                    return;

                try
                {
                    _motionAccess.EnterWriteLock();
                    _targetProvider = value;
                }
                finally
                {
                    _motionAccess.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Cancelled on stop to end the timed loop; a new source is created on each timed start.
        /// </summary>
        private CancellationTokenSource _streamingTaskToken;

        public void ToggleTargetStreaming(bool run)
        {
            if (run)
            {
                if (IsStreaming)
                    return;

                // In triggered mode without a receiving subsystem, the call returns early and
                // IsStreaming stays false.
                if (IsTriggered)
                {
                    if (ReceivingSubsystem == null)
                        return;

                    // Removing the handler before adding it keeps one subscription even when the
                    // handler was left attached.
                    ReceivingSubsystem.StateChanged -= OnStateReceived;
                    ReceivingSubsystem.StateChanged += OnStateReceived;
                }
                else
                {
                    // The timed loop runs only when not triggered, so in triggered mode targets
                    // are sent on each received state alone.
                    _streamingTaskToken = new CancellationTokenSource();
                    FireAndForget(RunContinuousStreaming(_streamingTaskToken.Token));
                }

                IsStreaming = true;
            }
            else
            {
                // Stopping clears both mechanisms, whichever mode was active.
                if (ReceivingSubsystem != null)
                    ReceivingSubsystem.StateChanged -= OnStateReceived;

                if (_streamingTaskToken != null && !_streamingTaskToken.IsCancellationRequested)
                    _streamingTaskToken.Cancel();

                IsStreaming = false;
            }
        }

        private async Task RunContinuousStreaming(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                // Passing null makes GetControllerState fetch the current state itself.
                await SendTarget(null);
                // Task.Delay throws when the token is cancelled during the wait, which ends the
                // loop as well.
                await Task.Delay(TimeSpan.FromSeconds(Delay.ToDouble()), token);
            }
        }

        protected virtual void OnStateReceived(IState current, IState previous)
        {
            // Guards against events that arrive after streaming has stopped.
            if (!IsStreaming)
                return;

            SendTarget(current).ConfigureAwait(false);
        }

        private async Task SendTarget(IState state)
        {
            // Without a provider or a target, nothing is sent for this tick.
            var target = TargetProvider?.GetTarget();
            if (target == null)
                return;

            var setter = StateSetter;

            var measuredState = await GetControllerState(target, state);

            await setter.TrySetStateAsync(measuredState);
        }

        /// <summary>
        /// Builds the next controller state from the current state and the target; returns null
        /// when a Cartesian target has no current mechanism state to start from.
        /// </summary>
        protected virtual async Task<IControllerState> GetControllerState(Target target, IState state)
        {
            // The current state comes from the event argument first, then the receiving subsystem,
            // then the getter.
            if (state == null)
                state = ReceivingSubsystem != null ? await ReceivingSubsystem.GetStateAsync() : null;

            if (state == null)
                state = StateGetter != null ? await StateGetter.GetStateAsync() : null;

            // Uses the state itself when it is a mechanism state, else the first mechanism state
            // inside a controller state.
            IMechanismState fromState = state as IMechanismState ?? (state as IControllerState)?.MechanicalState?.FirstOrDefault();

            // Without a measured state, the mechanism model's own joint positions serve as the
            // current positions.
            var currentJointPositions = new JointPositions(Mechanism.ActiveJoints, fromState?.Joints.Select(j => j.Position.Value).ToArray() ?? Mechanism.ActiveJoints.Select(j => ((IMeasurement)j.Position).ToDouble()).ToArray(), true);

            var desiredJointPositions = target.Frame.JointFrame;

            // Only a target without joint positions needs inverse kinematics.
            if (desiredJointPositions == null)
            {
                if (fromState == null || currentJointPositions == null)
                    return null;

                var toolFrame = fromState.Tool?.EndPointPosition?.LocationInWorld(false);
                // A measured tool end point is preferred; forward kinematics on the current joints
                // is the fallback.
                var currentTcp = toolFrame == null
                    ? Mechanism.SolveForwardKinematics<QuaternionFrame>(currentJointPositions, out var forwardResult)
                    : new QuaternionFrame(toolFrame);

                var inverseSettings = new InverseSolverSettings(Mechanism, currentJointPositions, MotionSettings.KinematicSettings?.MechanismConstraints,
                                                                MotionSettings.KinematicSettings?.TargetConstraints);
                // The solver is aimed at the frame one step along the line toward the target, not
                // at the final target, so each send moves the tool by a bounded amount.
                var nextTcp = PathToTarget(currentTcp, target, Delay);
                inverseSettings.AssignTarget(Mechanism.Identity, currentJointPositions, target);
                inverseSettings.AssignTarget(Mechanism.Identity, currentJointPositions, nextTcp);
                desiredJointPositions = Mechanism.SolveInverseKinematics(inverseSettings, out var result);
            }

            // Limits the joint move to one step as well, then converts the positions to per-joint
            // measurements indexed like ActiveJoints.
            var jointPositions = SafeJointPositions(currentJointPositions, desiredJointPositions, Delay).ToMeasurements();

            var jointStates = new JointState[jointPositions.Length];

            for (int i = 0; i < jointStates.Length; i++)
                jointStates[i] = new JointState(Mechanism.ActiveJoints[i], jointPositions[i], _nullJointSpeeds[i],
                                                _nullJointAccelerations[i]);

            var nextState = new MechanismState(Mechanism, jointStates, null, MotionSpace.Joint);

            return new ControllerState(mechanicalStates: new IMechanismState[] { nextState });
        }

        /// <summary>
        /// Interpolates along a joint spline only when no per-joint speeds are set; otherwise the
        /// desired positions are returned unchanged.
        /// </summary>
        private JointPositions SafeJointPositions(JointPositions             currentJointPositions,
                                                  JointPositions             desiredJointPositions,
                                                  Time                       delay)
        {
            double timeFactor;
            JointSpline spline;
            length::m length;
            if (MotionSettings.SpeedSettings.JointSpeeds == null)
            {
                spline = new JointSpline(Mechanism, currentJointPositions, desiredJointPositions);
                length = spline.Length;

                // The step is the fraction of the spline covered in one delay at the position
                // speed, capped at 1. For example, speed 0.1 with delay 0.2 over length 0.4 gives
                // 0.1 * 0.2 / 0.4 = 0.05.
                timeFactor = MotionSettings.SpeedSettings.PositionSpeed.ToDouble() * delay.ToDouble() / length.Value;
                // Written as a negated comparison so that NaN (zero length with zero speed) and
                // infinity (zero length) also become 1, which jumps straight to the desired
                // positions.
                if (!(timeFactor < 1)) timeFactor = 1;

                return spline.PositionAt(timeFactor);
            }

            return desiredJointPositions;
        }

        /// <summary>
        /// Returns the frame one delay's worth of travel along the straight line from the current
        /// tool frame to the target frame.
        /// </summary>
        private QuaternionFrame PathToTarget(QuaternionFrame currentTcp, Target target, Time delay)
        {
            var path = new Spatial.Curves.Line(currentTcp, new QuaternionFrame(target.Frame.CartesianFrame.Frame));

            // Each fraction is the distance that can be covered in one delay divided by the
            // remaining distance, in position and in rotation.
            var position = MotionSettings.SpeedSettings.PositionSpeed.Value.Value * delay.ToDouble() / path.Length.Value;
            var angular = MotionSettings.SpeedSettings.OrientationSpeed.Value.Value * delay.ToDouble() / path.Rotation.Value;

            if (position > 1) position = 1;
            if (angular > 1) angular = 1;

            // The smaller fraction wins, so neither the position speed nor the orientation speed
            // is exceeded. For example, position 0.5 × 0.1 / 0.2 = 0.25 and angular 1 × 0.1 / 0.2
            // = 0.5 give 0.25.
            var parameter = position > angular ? angular : position;

            var point = path.PositionAt(parameter);
            var rotation = path.RotationAt(parameter);

            // Point and rotation are taken at the same parameter, so position and orientation
            // advance together.
            return new QuaternionFrame(new MatrixFrame(point, new RotationMatrix(rotation)));
        }
    }
}
