/*
 * Grasshopper parameter for ElectricField values in V_m, built on ElectricFieldWrapper, with a
 * fixed Guid and icon passed to the base constructor.
 */
using RENDALOR.Units.Electrical;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class ElectricFieldParameter : MeasurementParameter<ElectricFieldWrapper, ElectricField, V_m>
    {
        public ElectricFieldParameter() :
            base(new Guid("{84029721-F9D4-4B1D-B350-4AEAD2A9513D}"),
                ParameterIcons.ElectricFieldParameter)
        { }
    }
}
