/*
 * Encodes one RTDE input packet that changes a single output. It holds the recipe id, then a value
 * byte and a mask byte for each of the standard, configurable and tool digital outputs, then two
 * analog output doubles, an analog mask and a type byte, in the order SetupPayload names them. The
 * writer is big-endian, and the finished bytes are held in Bytes.
 */
using RENDALOR.UniversalRobots.Control.Subsystems.Communication.RTDE.Helpers;
using System.Buffers;
using System.IO;
using System.Linq;

namespace RENDALOR.UniversalRobots.Control.Subsystems.Communication.RTDE
{
    internal class InputDataPackage
    {
        /// <summary>
        /// These names must stay in the order the constructor writes the fields, since the packet
        /// carries only values and no names.
        /// </summary>
        public static string SetupPayload => string.Join(",",
                "standard_digital_output",
                "standard_digital_output_mask",
                "configurable_digital_output",
                "configurable_digital_output_mask",
                "tool_digital_output",
                "tool_digital_output_mask",
                "standard_analog_output_0",
                "standard_analog_output_1",
                "standard_analog_output_mask",
                "standard_analog_output_type"
            );

        public InputDataPackage(byte recipeId, SignalIdentifier signal, object value)
        {
            using var memoryStream = new MemoryStream();
            using var stream = new RENDALOR_BigEndianBinaryWriter(memoryStream);

            // According to
            // https://www.universal-robots.com/articles/ur/interface-communication/real-time-data-exchange-rtde-guide/
            stream.Write(recipeId);

            // Only the addressed bit is in the mask, so the other pins of the group are left
            // alone. For index 3 and true, the value and the mask are both 0x08; for false, the
            // value is 0 and the mask is 0x08. value must be a bool here or the cast throws.
            stream.Write(signal.Group == RENDALOR_SignalGroup.DigitalOut ? GetDigitalBits(signal.Index, (bool)value) : (byte)0);
            stream.Write(signal.Group == RENDALOR_SignalGroup.DigitalOut ? GetBitValue(signal.Index) : (byte)0);

            stream.Write(signal.Group == RENDALOR_SignalGroup.ConfigurableOut ? GetDigitalBits(signal.Index, (bool)value) : (byte)0);
            stream.Write(signal.Group == RENDALOR_SignalGroup.ConfigurableOut ? GetBitValue(signal.Index) : (byte)0);

            stream.Write(signal.Group == RENDALOR_SignalGroup.ToolOut ? GetDigitalBits(signal.Index, (bool)value) : (byte)0);
            stream.Write(signal.Group == RENDALOR_SignalGroup.ToolOut ? GetBitValue(signal.Index) : (byte)0);

            // value must be a double for analog outputs. Every other case writes 0.0, so both
            // doubles are always present.
            stream.Write(signal.Group == RENDALOR_SignalGroup.AnalogOut && signal.Index == 0 ? (double)value : 0);
            stream.Write(signal.Group == RENDALOR_SignalGroup.AnalogOut && signal.Index == 1 ? (double)value : 0);
            stream.Write(signal.Group == RENDALOR_SignalGroup.AnalogOut ? GetBitValue(signal.Index) : (byte)0);
            // Written the same for every signal, so the packet always has the same length.
            stream.Write((byte)0xFF);

            Bytes = new ReadOnlySequence<byte>(memoryStream.ToArray());
        }

        public ReadOnlySequence<byte> Bytes { get; }

        private static byte GetDigitalBits(int bitIndex, bool isSet) => isSet ? GetBitValue(bitIndex) : (byte)0;
        private static byte GetBitValue(int bitIndex) => (byte)(1 << bitIndex);
    }


}
