using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Communications;
using RENDALOR.Control;
using RENDALOR.Control.Subsystems;
using RENDALOR.Control.Subsystems.Communication;
using RENDALOR.Kinematics;
using RENDALOR.Motion;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Objects.Parts;
using RENDALOR.Spatial;
using RENDALOR.Streaming;
using RENDALOR.Streaming.Providers;
using RENDALOR.Tasks;
using RENDALOR.Tests.Core.Objects;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Speed;
using RENDALOR.Units.Time;
using Xunit;

namespace RENDALOR.Tests.Streaming
{
    [Collection("Core session")]
    public class TargetStreamerTests
    {
        // The object graphs report their changes to the running session.
        public TargetStreamerTests() => CoreSession.Start();

        /// <summary>Hands out its targets one per call, then nothing.</summary>
        private class QueueProvider : ITargetProvider
        {
            private readonly Queue<Target> _targets;
            public QueueProvider(IEnumerable<Target> targets) => _targets = new Queue<Target>(targets);
            public Target GetTarget() { lock (_targets) return _targets.Count > 0 ? _targets.Dequeue() : null; }
        }

        /// <summary>The controller's stream end: keeps every state it is sent.</summary>
        private class RecordingSetter : ISettableStateSubsystem
        {
            public readonly BlockingCollection<IState> States = new BlockingCollection<IState>();
            public IController Controller { get; set; }
            public IControllerSubsystem Clone() => new RecordingSetter();
            public bool TrySetNetworkIdentity(string hint) => true;
            public Task<bool> TrySetStateAsync(IState state, CancellationToken? cancel = null, BackgroundProgress progress = null)
            {
                States.Add(state);
                return Task.FromResult(true);
            }
        }

        /// <summary>A one-joint arm on a controller whose stream end is <paramref name="setter"/>.</summary>
        private static Controller StreamedArm(RecordingSetter setter, out KinematicGraph arm)
        {
            var basePart = new Part(new Identifier("base"), null);
            var link = new Part(new Identifier("link"), null);
            var axis = new Joint(new Identifier("axis"), JointType.Revolute, basePart, new MatrixFrame(), link, new MatrixFrame(), new Angle(new rad(0)), speed: null);
            arm = new KinematicGraph(new Identifier("arm"), basePart, link, axis);
            var controller = new Controller(new Identifier("controller"), new Protocol[0]);
            controller.AddControlledObject(arm);
            controller.SubsystemManager.Add(setter, true, typeof(ISettableStateSubsystem));
            return controller;
        }

        [Fact]
        public void StreamsTheProvidersTargetsInOrderAndStopsAtItsEnd()
        {
            var setter = new RecordingSetter();
            var controller = StreamedArm(setter, out var arm);

            var provider = new QueueProvider(new[] { 0.1, 0.2, 0.3 }.Select(v => new Target(new JointPositions(arm.ActiveJoints, new[] { v }))));
            // With joint speeds given, each joint target is sent as it is.
            var settings = new MotionSettings { SpeedSettings = new SpeedSettings(null, null, new JointSpeeds(arm.ActiveJoints)) };

            TargetStreamer streamer = null;
            TargetStreamer.CreateTargetStreamer(ref streamer, controller, provider, settings, new Time(new s(0.01)), false, true);
            var sent = new List<double>();
            while (sent.Count < 3 && setter.States.TryTake(out var state, TimeSpan.FromSeconds(5)))
                sent.Add(((IControllerState)state).MechanicalState.Single().Joints.Single().Position.Value);
            // Ticks after the provider's last target send nothing.
            Assert.False(setter.States.TryTake(out _, TimeSpan.FromMilliseconds(100)));
            TargetStreamer.CreateTargetStreamer(ref streamer, controller, provider, null, new Time(new s(0.01)), false, false);

            Assert.Equal(new[] { 0.1, 0.2, 0.3 }, sent.Select(v => Math.Round(v, 9)));
            Assert.False(streamer.IsStreaming);
        }

        /// <summary>A state stream the test raises by hand.</summary>
        private class ManualReceiver : IStateReceivingSubsystem
        {
            public IController Controller { get; set; }
            public bool IsRunning => true;
            public event IStateReceivingSubsystem.StateChangedHandler StateChanged;
            public void Raise() => StateChanged?.Invoke(null, null);
            public Task Start() => Task.CompletedTask;
            public void Stop(bool closeConnection = false) { }
            public Task<IControllerState> GetStateAsync(CancellationToken? cancel = null, BackgroundProgress progress = null) => Task.FromResult<IControllerState>(null);
            public IControllerSubsystem Clone() => new ManualReceiver();
            public bool TrySetNetworkIdentity(string hint) => true;
        }

        [Fact]
        public void TriggeredStreamingSendsOnlyOnReceivedStates()
        {
            var setter = new RecordingSetter();
            var controller = StreamedArm(setter, out var arm);
            var receiver = new ManualReceiver();
            controller.SubsystemManager.Add(receiver, true, typeof(IStateReceivingSubsystem));

            var provider = new QueueProvider(new[] { 0.1, 0.2 }.Select(v => new Target(new JointPositions(arm.ActiveJoints, new[] { v }))));
            var settings = new MotionSettings { SpeedSettings = new SpeedSettings(null, null, new JointSpeeds(arm.ActiveJoints)) };

            TargetStreamer streamer = null;
            TargetStreamer.CreateTargetStreamer(ref streamer, controller, provider, settings, new Time(new s(0.01)), true, true);
            // Ticks pass without a received state, so nothing is sent.
            var sentOnTick = setter.States.TryTake(out _, TimeSpan.FromMilliseconds(200));
            receiver.Raise();
            var sentOnState = setter.States.TryTake(out var state, TimeSpan.FromSeconds(5));
            TargetStreamer.CreateTargetStreamer(ref streamer, controller, provider, null, new Time(new s(0.01)), true, false);

            Assert.False(sentOnTick);
            Assert.True(sentOnState);
            Assert.Equal(0.1, ((IControllerState)state).MechanicalState.Single().Joints.Single().Position.Value, 9);
        }

        /// <summary>Lets a test ask for the state the streamer would send next.</summary>
        private class StepStreamer : TargetStreamer
        {
            public StepStreamer(Controller controller, MotionSettings settings) : base(controller, settings) { }
            public Task<IControllerState> Next(Target target, IState state) => GetControllerState(target, state);
        }

        [Fact]
        public async Task CartesianTargetIsApproachedByOneTickOfMotion()
        {
            var robot = DHRobot.Place("streamed robot", CoreSession.At(0, 0, 0), new[] { 0.0 });
            var controller = new Controller(new Identifier("streaming controller"), new Protocol[0]);
            controller.AddControlledObject(robot);
            // 0.1 m/s for a 0.1 s tick covers 0.01 m of the 0.2 m to the target.
            var settings = new MotionSettings { SpeedSettings = new SpeedSettings(new LinearSpeed(new m_s(0.1)), new AngularSpeed(new rad_s(1)), new JointSpeeds(robot.ActiveJoints)) };
            var streamer = new StepStreamer(controller, settings) { Delay = new Time(new s(0.1)) };
            var pose = new JointPositions(streamer.Mechanism.ActiveJoints, new[] { 0.3, -1.2, 1.5, -0.4, 0.8, 0.2 }, true);
            var start = streamer.Mechanism.SolveForwardKinematics<MatrixFrame>(pose, out _);
            var target = new Target(new MatrixFrame(start.Position + new Vector3D(0.2, 0, 0), start.Rotation));
            var joints = streamer.Mechanism.ActiveJoints.Select((joint, i) => (IJointState)new JointState(joint, pose.ToMeasurement(i))).ToArray();

            var next = (await streamer.Next(target, new MechanismState(robot, joints, null))).MechanicalState.Single();

            var reached = streamer.Mechanism.SolveForwardKinematics<MatrixFrame>(new JointPositions(streamer.Mechanism.ActiveJoints, next.Joints.Select(j => j.Position.Value).ToArray(), true), out _);
            Assert.True(reached.Position.Equals(start.Position + new Vector3D(0.01, 0, 0), 4));
        }

        [Fact]
        public void BoxProviderMovesOnlyOutsideTargetsIntoTheBox()
        {
            var source = new CartesianFrameProvider(new MatrixFrame(new Vector3D(2, 0.5, 0.5), new RotationMatrix()), null, true);
            AxisAlignedBoxProvider box = null;
            AxisAlignedBoxProvider.Create(ref box, source, new Vector3D(0, 0, 0), new Vector3D(1, 1, 1), true, out var provider);

            var moved = provider.GetTarget().Frame.CartesianFrame.LocationInWorld().Position;
            Assert.Equal(new[] { 1, 0.5, 0.5 }, new[] { moved.X, moved.Y, moved.Z });

            source.Frame = new MatrixFrame(new Vector3D(0.5, 0.5, 0.5), new RotationMatrix());
            Assert.Same(source.GetTarget(), provider.GetTarget());
        }

        [Fact]
        public void BoxAndPartProvidersPlaceATargetOnAMovedHostOnTheirShape()
        {
            var host = CoreSession.Box("box provider host", CoreSession.At(10, 0, 0));
            var source = new CartesianFrameProvider(new MatrixFrame(new Vector3D(12, 0.5, 0.5), new RotationMatrix()), host, true);
            AxisAlignedBoxProvider box = null;
            AxisAlignedBoxProvider.Create(ref box, source, new Vector3D(0, 0, 0), new Vector3D(1, 1, 1), true, out var provider);

            var moved = provider.GetTarget().Frame.CartesianFrame.LocationInWorld().Position;
            Assert.Equal(new[] { 1, 0.5, 0.5 }, new[] { moved.X, moved.Y, moved.Z });

            PartInclusionProvider inclusion = null;
            PartInclusionProvider.Create(ref inclusion, source, CoreSession.Box("inclusion part", CoreSession.At(0, 0, 0)), true, out provider);
            moved = provider.GetTarget().Frame.CartesianFrame.LocationInWorld().Position;
            Assert.True(moved.Equals(new Vector3D(0.1, 0.1, 0.1), 9));
        }
    }
}
