/*
 * Grasshopper parameter for ElectricResistivity values in the ohm_m unit, built on
 * ElectricResistivityWrapper, with a fixed Guid and icon passed to the base constructor.
 */
using RENDALOR.Units.Electrical;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class ElectricResistivityParameter : MeasurementParameter<ElectricResistivityWrapper, ElectricResistivity, ohm_m>
    {
        public ElectricResistivityParameter() :
            base(new Guid("{CDD0A44E-4F2E-4FA4-8B53-3299263DF69D}"),
                ParameterIcons.ElectricResistivityParameter)
        { }
    }
}
