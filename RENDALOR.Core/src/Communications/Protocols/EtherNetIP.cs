/*
 * EtherNetIP protocol marker, an Ethernet subtype, exposed through one shared Instance.
 */
namespace RENDALOR.Communications.Protocols
{
    public class EtherNetIP : Ethernet
    {
        protected EtherNetIP() { }
        public static readonly EtherNetIP Instance = new EtherNetIP();
    }
}
