/*
 * Defines the Grasshopper parameter for Absolute values in the abs unit, built on AbsoluteWrapper,
 * with a fixed Guid and icon passed to the base constructor.
 */
using RENDALOR.Units.Absolute;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class AbsoluteParameter : MeasurementParameter<AbsoluteWrapper, Absolute, abs>
    {
        public AbsoluteParameter() :
            base(new Guid("{0AB2F2E1-0AA4-41BB-9126-F24C670A9D23}"),
                ParameterIcons.AbsoluteParameter)
        { }
    }
}
