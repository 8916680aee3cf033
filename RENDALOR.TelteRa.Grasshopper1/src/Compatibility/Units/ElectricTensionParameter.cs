/*
 * Grasshopper parameter for ElectricTension values in the Voltage unit, built on
 * ElectricTensionWrapper, with a fixed Guid and icon passed to the base constructor.
 */
using RENDALOR.Units.Electrical;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class ElectricTensionParameter : MeasurementParameter<ElectricTensionWrapper, ElectricTension, Voltage>
    {
        public ElectricTensionParameter() :
            base(new Guid("{74BB7B59-5206-4F73-82B2-9F58BCD21D11}"),
                ParameterIcons.ElectricTensionParameter)
        { }
    }
}
