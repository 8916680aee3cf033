/*
 * Electrical protocol marker deriving directly from Protocol, used through its shared Instance.
 */
namespace RENDALOR.Communications.Protocols
{
    public class Electrical : Protocol
    {
        protected Electrical() { }
        public static readonly Electrical Instance = new Electrical();
    }
}
