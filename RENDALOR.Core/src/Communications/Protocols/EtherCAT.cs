/*
 * EtherCAT protocol marker, an Ethernet subtype, exposed through one shared Instance.
 */
namespace RENDALOR.Communications.Protocols
{
    public class EtherCAT : Ethernet
    {
        protected EtherCAT() { }
        public static readonly EtherCAT Instance = new EtherCAT();
    }
}
