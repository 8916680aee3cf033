/*
 * INTERBUS protocol marker deriving from Serial, exposed through one shared Instance.
 */
namespace RENDALOR.Communications.Protocols
{
    public class INTERBUS : Serial
    {
        protected INTERBUS() { }
        public static readonly INTERBUS Instance = new INTERBUS();
    }
}
