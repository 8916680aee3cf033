/*
 * ModbusRTU protocol marker deriving from Serial, exposed through one shared Instance.
 */
namespace RENDALOR.Communications.Protocols
{
    public class ModbusRTU : Serial
    {
        protected ModbusRTU() { }
        public static readonly ModbusRTU Instance = new ModbusRTU();
    }
}
