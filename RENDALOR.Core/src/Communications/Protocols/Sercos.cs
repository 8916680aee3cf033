/*
 * Sercos protocol marker deriving from Serial, exposed through one shared Instance.
 */
namespace RENDALOR.Communications.Protocols
{
    public class Sercos : Serial
    {
        protected Sercos() { }
        public static readonly Sercos Instance = new Sercos();
    }
}
