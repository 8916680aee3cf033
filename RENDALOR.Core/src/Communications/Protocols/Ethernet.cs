/*
 * Ethernet protocol marker; the protected constructor lets Ethernet-family protocols derive from
 * it.
 */
namespace RENDALOR.Communications.Protocols
{
    public class Ethernet : Protocol
    {
        protected Ethernet() { }
        public static readonly Ethernet Instance = new Ethernet();
    }
}
