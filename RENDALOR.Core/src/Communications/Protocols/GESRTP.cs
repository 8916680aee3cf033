/*
 * GESRTP protocol marker, an Ethernet subtype, exposed through one shared Instance.
 */
namespace RENDALOR.Communications.Protocols
{
    public class GESRTP : Ethernet
    {
        protected GESRTP() { }
        public static readonly GESRTP Instance = new GESRTP();
    }
}
