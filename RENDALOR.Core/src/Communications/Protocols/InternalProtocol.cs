/*
 * Internal protocol marker; the private constructor stops other classes deriving from it.
 */
namespace RENDALOR.Communications.Protocols
{
    public  class InternalProtocol : Protocol
    {
        private InternalProtocol() { }
        public static readonly InternalProtocol Instance = new InternalProtocol();
    }
}
