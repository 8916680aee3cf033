/*
 * Lightbus protocol marker deriving directly from Protocol, used through its shared Instance.
 */
namespace RENDALOR.Communications.Protocols
{
    public class Lightbus : Protocol
    {
        protected Lightbus() { }
        public static readonly Lightbus Instance = new Lightbus();
    }
}
