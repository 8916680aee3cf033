/*
 * CANopen protocol marker, a CAN subtype, exposed through one shared Instance.
 */
namespace RENDALOR.Communications.Protocols
{
    public class CANopen : CAN
    {
        protected CANopen() { }
        public static readonly CANopen Instance = new CANopen();
    }
}
