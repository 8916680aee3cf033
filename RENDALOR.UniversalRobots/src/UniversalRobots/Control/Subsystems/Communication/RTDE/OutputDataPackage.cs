/*
 * Decodes one RTDE output packet and turns it into controller state. The constructor reads the
 * fields big-endian from the start of the sequence, in the order SetupPayload lists them. It keeps
 * the joint and tool pose arrays, two digital bit words and six analog readings. GetSignalValue
 * maps a signal group and index onto one of these values. GetState pushes the value of every
 * parsable mapped signal into that signal, then builds a state with a single mechanism from the
 * joint angles and the tool pose.
 */
using System;
using System.Buffers;

using RENDALOR.Alerts;
using RENDALOR.Communication;
using RENDALOR.Control;
using RENDALOR.Kinematics;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms.Processes;
using RENDALOR.Spatial;
using RENDALOR.UniversalRobots.Control.Subsystems.Communication.RTDE.Helpers;
using RENDALOR.Units;
using RENDALOR.Units.Acceleration;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Electrical;
using RENDALOR.Units.Speed;

namespace RENDALOR.UniversalRobots.Control.Subsystems.Communication.RTDE
{
    internal class OutputDataPackage
    {
        /// <summary>
        /// Standard signals use bits 0 to 7, configurable ones bits 8 to 15 and tool ones bits from
        /// 16 upward, because GetSignalValue offsets the index that way.
        /// </summary>
        private readonly ulong _digitalOutputBits;
        private readonly ulong _digitalInputBits;
        /// <summary>
        /// Null when the matching bit of the type word read alongside it is clear.
        /// </summary>
        private readonly double? _standardAnalogInput0;
        private readonly double? _standardAnalogInput1;
        private readonly double? _standardAnalogOutput0;
        private readonly double? _standardAnalogOutput1;
        private readonly double? _toolAnalogInput0;
        private readonly double? _toolAnalogInput1;

        public static string SetupPayload { get; } = string.Join(",",
            "actual_q",
            "actual_TCP_pose",
            "actual_digital_output_bits",
            "actual_digital_input_bits",
            "analog_io_types",
            "standard_analog_input0",
            "standard_analog_input1",
            "standard_analog_output0",
            "standard_analog_output1",
            "tool_analog_input_types",
            "tool_analog_input0",
            "tool_analog_input1"
            );

        public OutputDataPackage(in ReadOnlySequence<byte> bytes)
        {
            using var sequenceStream = new ReadOnlySequenceStream(bytes);
            using var binaryReader = new BigEndianStreamReader(sequenceStream);

            // GetJointState later wraps these joint values as radians.
            JointPositions = binaryReader.ReadVector6D();

            CartesianPosition = binaryReader.ReadVector6D();

            _digitalOutputBits = binaryReader.ReadUInt64();
            _digitalInputBits = binaryReader.ReadUInt64();

            // Every double is read whatever the type words hold, so the later fields keep their
            // offsets. The clearing is done only after the whole packet has been read.
            var analogIOTypes = binaryReader.ReadUInt32();
            _standardAnalogInput0 = binaryReader.ReadDouble();

            _standardAnalogInput1 = binaryReader.ReadDouble();

            _standardAnalogOutput0 = binaryReader.ReadDouble();

            _standardAnalogOutput1 = binaryReader.ReadDouble();

            var toolAnalogInputTypes = binaryReader.ReadUInt32();
            _toolAnalogInput0 = binaryReader.ReadDouble();

            _toolAnalogInput1 = binaryReader.ReadDouble();

            // For analogIOTypes 0b0101, input 0 and output 0 keep their values, while input 1 and
            // output 1 become null.
            if (!IsBitSet(analogIOTypes, 0))
                _standardAnalogInput0 = null;
            if (!IsBitSet(analogIOTypes, 1))
                _standardAnalogInput1 = null;
            if (!IsBitSet(analogIOTypes, 2))
                _standardAnalogOutput0 = null;
            if (!IsBitSet(analogIOTypes, 3))
                _standardAnalogOutput1 = null;
            if (!IsBitSet(toolAnalogInputTypes, 0))
                _toolAnalogInput0 = null;
            if (!IsBitSet(toolAnalogInputTypes, 1))
                _toolAnalogInput1 = null;
        }

        public double[] JointPositions { get; }
        public double[] CartesianPosition { get; }
        /// <summary>
        /// Digital groups give a bool and analog groups give a boxed double or null. For
        /// ConfigurableOut index 2 the result is bit 10 of the output word. Analog indices other
        /// than 0 and 1, and unknown groups, give null.
        /// </summary>
        public object GetSignalValue(SignalIdentifier urSignal)
            => urSignal.Group switch
            {
                RENDALOR_SignalGroup.DigitalOut => IsBitSet(_digitalOutputBits, urSignal.Index),
                RENDALOR_SignalGroup.AnalogIn when urSignal.Index == 0 => _standardAnalogInput0,
                RENDALOR_SignalGroup.AnalogIn when urSignal.Index == 1 => _standardAnalogInput1,
                RENDALOR_SignalGroup.AnalogOut when urSignal.Index == 0 => _standardAnalogOutput0,
                RENDALOR_SignalGroup.AnalogOut when urSignal.Index == 1 => _standardAnalogOutput1,
                RENDALOR_SignalGroup.ToolIn => IsBitSet(_digitalInputBits, urSignal.Index + 16),
                RENDALOR_SignalGroup.ToolOut => IsBitSet(_digitalOutputBits, urSignal.Index + 16),
                RENDALOR_SignalGroup.ConfigurableOut => IsBitSet(_digitalOutputBits, urSignal.Index + 8),
                RENDALOR_SignalGroup.ConfigurableIn => IsBitSet(_digitalInputBits, urSignal.Index + 8),
                RENDALOR_SignalGroup.DigitalIn => IsBitSet(_digitalInputBits, urSignal.Index),
                _ => null
            };

        /// <summary>
        /// Builds the controller state of this package: one mechanism state holding the joint
        /// values and the tool pose. The mapped signals take the values read for them, which is
        /// what GetSignalValueAsync returns.
        /// </summary>
        public IControllerState GetState(KinematicGraph mechanism, RTDEManager manager)
        {
            foreach (var signal in manager.MappedSignals)
            {
                // A mapping that does not parse leaves the signal's state as it was.
                if (!SignalIdentifier.TryParse(signal.GetMapping(), out var urSignal))
                    continue;
                var range = signal.State.Range;
                // A null value matches neither case, so cleared analog readings and unknown groups
                // also leave the state unchanged.
                switch (GetSignalValue(urSignal))
                {
                    case bool isSet:
                        // A set bit drives the signal to its range maximum and a clear bit to its
                        // minimum, and the range itself is kept.
                        signal.State = new ElectricTension(isSet ? range.Max : range.Min, range.Min, range.Max);
                        break;
                    case double volts:
                        signal.State = new ElectricTension((Voltage)volts, range.Min, range.Max);
                        break;
                }
            }

            // Speed and acceleration are not in the packet, so each joint state gets default
            // values for them.
            var joints = Array.ConvertAll(JointPositions, position => (IJointState)GetJointState(position));
            return new ControllerState(manager.Controller as Controller,
                new IMechanismState[] { new MechanismState(mechanism, joints, GetToolState(CartesianPosition)) }, null, null);
        }

        /// <summary>
        /// For bits 0b1000 and index 3, the mask is 0b1000 and the result is true.
        /// </summary>
        private static bool IsBitSet(ulong bits, int bitIndex) => (bits & ((ulong)1 << bitIndex)) != 0;

        private static JointState GetJointState(double angle)
                    => new JointState(
                null,
                new Angle((rad)angle),
                new AngularSpeed(),
                new AngularAcceleration()
                );

        /// <summary>
        /// The first three pose values become the frame origin. The last three go to RotationMatrix
        /// as one vector, with isNormal set to false.
        /// </summary>
        private static ToolState GetToolState(double[] cartesianPosition)
            => new ToolState(
                null,
                false,
                new ReferencedFrame(
                    new MatrixFrame(
                        new Vector3D(
                            cartesianPosition[0],
                            cartesianPosition[1],
                            cartesianPosition[2]
                            ),
                        new RotationMatrix(
                            new Vector3D(
                                cartesianPosition[3],
                                cartesianPosition[4],
                                cartesianPosition[5]),
                            isNormal: false
                        )
                    )
                )
             );
    }
}
