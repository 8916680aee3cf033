/*
 * Grasshopper parameter for ElectricResistance values in the ohm unit, built on
 * ElectricResistanceWrapper, with a fixed Guid and icon passed to the base constructor.
 */
using RENDALOR.Units.Electrical;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class ElectricResistanceParameter : MeasurementParameter<ElectricResistanceWrapper, ElectricResistance, ohm>
    {
        public ElectricResistanceParameter() :
            base(new Guid("{E800E4B6-0640-43DE-B3B5-972EBC26BB0C}"),
                ParameterIcons.ElectricResistanceParameter)
        { }
    }
}
