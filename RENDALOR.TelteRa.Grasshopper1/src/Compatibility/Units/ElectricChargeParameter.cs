/*
 * Grasshopper parameter for ElectricCharge values in unit C, built on ElectricChargeWrapper, with
 * a fixed Guid and icon passed to the base constructor.
 */
using RENDALOR.Units.Electrical;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class ElectricChargeParameter : MeasurementParameter<ElectricChargeWrapper, ElectricCharge, C>
    {
        public ElectricChargeParameter() :
            base(new Guid("{CCDB6ADE-E1F9-4AD9-B988-3361DC8DE5F8}"),
                ParameterIcons.ElectricChargeParameter)
        { }
    }
}
