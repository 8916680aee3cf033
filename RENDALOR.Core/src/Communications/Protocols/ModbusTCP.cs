/*
 * ModbusTCP protocol marker, an Ethernet subtype, exposed through one shared Instance.
 */
namespace RENDALOR.Communications.Protocols
{
    public class ModbusTCP : Ethernet
    {
        protected ModbusTCP() { }
        public static readonly ModbusTCP Instance = new ModbusTCP();
    }
}
