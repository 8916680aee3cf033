/*
 * PowerLink protocol marker, an Ethernet subtype, exposed through one shared Instance.
 */
namespace RENDALOR.Communications.Protocols
{
    public class PowerLink : Ethernet
    {
        protected PowerLink() { }
        public static readonly PowerLink Instance = new PowerLink();
    }
}
