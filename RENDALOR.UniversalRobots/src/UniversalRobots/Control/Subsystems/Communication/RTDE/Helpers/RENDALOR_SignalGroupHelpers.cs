/*
 * Turns RTDE signal group names into RENDALOR_SignalGroup values and answers, for a group, how
 * many signals it holds, whether they are digital or analog, and whether they flow in or out.
 * TryParse is the only way in from text and maps anything unrecognised to Unknown. GetCount,
 * GetQuantization and GetDirection accept only the eight real groups and throw ArgumentException
 * for Unknown, so callers should check TryParse's result before asking about a group.
 */
using System;
using RENDALOR.Communications;

namespace RENDALOR.UniversalRobots.Control.Subsystems.Communication.RTDE.Helpers
{
    internal static class RENDALOR_SignalGroupHelpers
    {

        /// <summary>
        /// Parses a signal group name into its signal group.
        /// </summary>
        public static bool TryParse(string value, out RENDALOR_SignalGroup group)
        {
            // The match is exact and case-sensitive: "Digital_in" or " digital_in" falls to
            // default, and a null string also reaches default rather than throwing.
            switch (value)
            {
                case "configurable_in":
                    group = RENDALOR_SignalGroup.ConfigurableIn;
                    return true;
                
                case "configurable_out":
                    group = RENDALOR_SignalGroup.ConfigurableOut;
                    return true;
                
                case "digital_in":
                    group = RENDALOR_SignalGroup.DigitalIn;
                    return true;
                
                case "digital_out":
                    group = RENDALOR_SignalGroup.DigitalOut;
                    return true;
                
                case "analog_in":
                    group = RENDALOR_SignalGroup.AnalogIn;
                    return true;
                
                case "analog_out":
                    group = RENDALOR_SignalGroup.AnalogOut;
                    return true;
                
                case "tool_in":
                    group = RENDALOR_SignalGroup.ToolIn;
                    return true;
                
                case "tool_out":
                    group = RENDALOR_SignalGroup.ToolOut;
                    return true;
                
                // The out value is still assigned on failure, but Unknown must not be passed on,
                // because every Get method below throws for it.
                default:
                    group = RENDALOR_SignalGroup.Unknown;
                    return false;
            }
        }

        /// <summary>
        /// Signals per group; for example, DigitalOut gives 8 and AnalogIn gives 4, while the
        /// analog and tool output groups each give 2.
        /// </summary>
        public static int GetCount(RENDALOR_SignalGroup group)
        {
            switch (group)
            {
                case RENDALOR_SignalGroup.DigitalIn:
                case RENDALOR_SignalGroup.ConfigurableIn:
                case RENDALOR_SignalGroup.DigitalOut:
                case RENDALOR_SignalGroup.ConfigurableOut:
                    return 8;

                case RENDALOR_SignalGroup.ToolIn:
                case RENDALOR_SignalGroup.ToolOut:
                    return 2;

                case RENDALOR_SignalGroup.AnalogIn:
                    return 4;

                case RENDALOR_SignalGroup.AnalogOut:
                    return 2;

                // Reached by Unknown or by any integer cast to the enum outside the listed
                // members.
                default:
                    throw new ArgumentException("Invalid group");
            }
        }

        /// <summary>
        /// The six digital, configurable and tool groups are Digital and only the two analog groups
        /// are Analog.
        /// </summary>
        public static SignalQuantization GetQuantization(RENDALOR_SignalGroup group)
        {
            switch (group)
            {
                case RENDALOR_SignalGroup.DigitalIn:
                case RENDALOR_SignalGroup.ConfigurableIn:
                case RENDALOR_SignalGroup.ToolIn:
                case RENDALOR_SignalGroup.DigitalOut:
                case RENDALOR_SignalGroup.ConfigurableOut:
                case RENDALOR_SignalGroup.ToolOut:
                    return SignalQuantization.Digital;

                case RENDALOR_SignalGroup.AnalogIn:
                case RENDALOR_SignalGroup.AnalogOut:
                    return SignalQuantization.Analog;
                default:
                    throw new ArgumentException("Invalid group");
            }
        }

        /// <summary>
        /// Splits the eight groups by their In or Out member name; Unknown and undefined values
        /// throw as in GetCount.
        /// </summary>
        public static Direction GetDirection(RENDALOR_SignalGroup group)
        {
            switch (group)
            {
                case RENDALOR_SignalGroup.DigitalIn:
                case RENDALOR_SignalGroup.ConfigurableIn:
                case RENDALOR_SignalGroup.ToolIn:
                case RENDALOR_SignalGroup.AnalogIn:
                    return Direction.In;

                case RENDALOR_SignalGroup.DigitalOut:
                case RENDALOR_SignalGroup.ConfigurableOut:
                case RENDALOR_SignalGroup.ToolOut:
                case RENDALOR_SignalGroup.AnalogOut:
                    return Direction.Out;
                default:
                    throw new ArgumentException("Invalid group");
            }
        }
    }
}
