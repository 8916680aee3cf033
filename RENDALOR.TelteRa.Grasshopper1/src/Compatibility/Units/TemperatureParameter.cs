/*
 * Grasshopper parameter for temperature, which binds TemperatureWrapper, the Temperature
 * measurement and the Kelvin unit into MeasurementParameter with a fixed Guid and the temperature
 * icon.
 */
using System;

using Grasshopper.Kernel;

using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using RENDALOR.Units.Temperature;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class TemperatureParameter : MeasurementParameter<TemperatureWrapper, Temperature, Kelvin>
    {
        public TemperatureParameter() : base(new Guid("{B4E7089A-C018-4767-BFD3-C625F31901F6}"),
                                             ParameterIcons.TemperatureParameter) { }
    }
}
