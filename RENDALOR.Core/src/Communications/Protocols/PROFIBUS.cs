/*
 * PROFIBUS protocol marker deriving from Serial, exposed through one shared Instance.
 */
namespace RENDALOR.Communications.Protocols
{
    public class PROFIBUS : Serial
    {
        protected PROFIBUS() { }
        public static readonly PROFIBUS Instance = new PROFIBUS(); 
    }
}
