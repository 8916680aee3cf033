/*
 * USB protocol marker deriving from Serial, exposed through one shared Instance.
 */
namespace RENDALOR.Communications.Protocols
{
    public class USB : Serial
    {
        protected USB() { }
        public static readonly USB Instance = new USB();
    }
}
