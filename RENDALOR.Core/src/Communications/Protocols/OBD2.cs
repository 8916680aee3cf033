/*
 * OBD2 protocol marker deriving from CAN, exposed through one shared Instance.
 */
namespace RENDALOR.Communications.Protocols
{
    public class OBD2 : CAN
    {
        protected OBD2() { }
        public static readonly OBD2 Instance = new OBD2();
    }
}
