/*
 * FIPIO protocol marker deriving from Serial, exposed through one shared Instance.
 */
namespace RENDALOR.Communications.Protocols
{
    public class FIPIO : Serial
    {
        protected FIPIO() { }
        public static readonly FIPIO Instance = new FIPIO();
    }
}
