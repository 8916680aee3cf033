/*
 * Unknown is the zero value returned for unparsed names and is rejected by the signal group
 * helpers.
 */
namespace RENDALOR.UniversalRobots.Control.Subsystems.Communication.RTDE
{
    internal enum RENDALOR_SignalGroup
    {
        Unknown = 0,
        DigitalIn = 1,
        ConfigurableIn = 2,
        ToolIn = 3,
        DigitalOut = 4,
        ConfigurableOut = 5,
        ToolOut = 6,
        AnalogIn = 7,
        AnalogOut = 8,
    }
}
