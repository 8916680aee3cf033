/*
 * Grasshopper parameter for ElectricCurrent values in unit A, built on ElectricCurrentWrapper,
 * with a fixed Guid and icon passed to the base constructor.
 */
using RENDALOR.Units.Electrical;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class ElectricCurrentParameter : MeasurementParameter<ElectricCurrentWrapper, ElectricCurrent, A>
    {
        public ElectricCurrentParameter() :
            base(new Guid("{DB02E1DD-A7E4-4C2B-84E0-50A8C369198A}"),
                ParameterIcons.ElectricCurrentParameter)
        { }
    }
}
