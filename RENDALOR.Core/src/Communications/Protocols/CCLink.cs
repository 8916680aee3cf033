/*
 * CCLink protocol marker deriving directly from Protocol, used through its shared Instance.
 */
namespace RENDALOR.Communications.Protocols
{
    public class CCLink : Protocol
    {
        protected CCLink() { }
        public static readonly CCLink Instance = new CCLink();
    }
}
