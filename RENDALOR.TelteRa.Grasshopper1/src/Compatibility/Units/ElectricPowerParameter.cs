/*
 * Grasshopper parameter for ElectricPower values in unit W, built on ElectricPowerWrapper, with a
 * fixed Guid and icon passed to the base constructor.
 */
using RENDALOR.Units.Electrical;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class ElectricPowerParameter : MeasurementParameter<ElectricPowerWrapper, ElectricPower, W>
    {
        public ElectricPowerParameter() :
            base(new Guid("{10476C15-E88C-4A84-B9B7-7B04E642FAD7}"),
                ParameterIcons.ElectricPowerParameter)
        { }
    }
}
