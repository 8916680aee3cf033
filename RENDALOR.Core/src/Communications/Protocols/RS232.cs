/*
 * RS232 protocol marker deriving from Serial, exposed through one shared Instance.
 */
namespace RENDALOR.Communications.Protocols
{
    public class RS232: Serial
    {
        protected RS232() { }
        public static readonly RS232 Instance = new RS232();
    }
}
