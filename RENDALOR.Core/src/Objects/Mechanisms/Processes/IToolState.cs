using RENDALOR.Alerts;
using RENDALOR.Numerics;
using RENDALOR.Objects.Parts;
using RENDALOR.Spatial;
using RENDALOR.Units;
using RENDALOR.Units.Acceleration;
using RENDALOR.Units.Speed;

namespace RENDALOR.Objects.Mechanisms.Processes
{
    /// <summary>
    /// Marks the specification implementer as a representation of the state of the
    /// most recent physical measurements pertinent to a tool, such as Position, Velocity, 
    /// Acceleration, and/or Forced space<br />
    /// </summary>
    public interface IToolState : IState<Tool>
    {
        Connection ActiveEndPoint { get; } 
        ReferencedFrame EndPointPosition { get; }
        /// <summary>
        /// Linear and angular rates use separate unit types; keep that split when adding members.
        /// </summary>
        m_s PositionSpeed { get; }
        rad_s OrientationVelocity { get; }
        m_s2 LinearAcceleration { get; }
        rad_s2 OrientationAcceleration { get; }
    }
}
