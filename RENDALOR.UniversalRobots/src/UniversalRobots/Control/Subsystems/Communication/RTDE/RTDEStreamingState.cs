/*
 * Four streaming states; default(RTDEStreamingState) is Starting, the zero value.
 */
namespace RENDALOR.UniversalRobots.Control.Subsystems.Communication.RTDE
{
    internal enum RTDEStreamingState
    {
        Starting = 0,
        Started = 1,
        Pausing = 2,
        Paused = 3,
    }
}
