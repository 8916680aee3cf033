/*
 * Type codes written as the single byte that opens each serialized message.
 */
namespace RENDALOR.UniversalRobots.Control.Subsystems.Communication.RTDE.Messages
{
    public enum MessageType : byte
    {
        SetupInputs = 73,
        SetupOutputs = 79,
        Pause = 80,
        Start = 83,
        DataPackage = 85,
    }
}
