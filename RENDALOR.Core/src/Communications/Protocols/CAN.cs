/*
 * Protocol marker type with a shared Instance; CANopen, ControlNet, DeviceNet and OBD2 derive from
 * it.
 */
namespace RENDALOR.Communications.Protocols
{
    public class CAN : Protocol
    {
        protected CAN() { }
        public static readonly CAN Instance = new CAN();
    }
}
