/*
 * DeviceNet protocol marker deriving from CAN, exposed through one shared Instance.
 */
namespace RENDALOR.Communications.Protocols
{
    public class DeviceNet : CAN
    {
        protected DeviceNet() { }
        public static readonly DeviceNet Instance = new DeviceNet();
    }
}
