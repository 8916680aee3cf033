/*
 * Serial protocol marker; the protected constructor lets serial-family protocols derive from it.
 */
namespace RENDALOR.Communications.Protocols
{
    public class Serial : Protocol
    {
        protected Serial() { }
        public static readonly Serial Instance = new Serial();
    }
}
