/*
 * PROFINET protocol marker, an Ethernet subtype, exposed through one shared Instance.
 */
namespace RENDALOR.Communications.Protocols
{
    public class PROFINET : Ethernet
    {
        protected PROFINET() { }
        public static readonly PROFINET Instance = new PROFINET();
    }
}
