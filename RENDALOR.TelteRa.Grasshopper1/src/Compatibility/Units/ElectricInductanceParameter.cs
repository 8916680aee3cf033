/*
 * Grasshopper parameter for ElectricInductance values in unit H, built on
 * ElectricInductanceWrapper, with a fixed Guid and icon passed to the base constructor.
 */
using RENDALOR.Units.Electrical;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class ElectricInductanceParameter : MeasurementParameter<ElectricInductanceWrapper, ElectricInductance, H>
    {
        public ElectricInductanceParameter() :
            base(new Guid("{DE62D65E-6216-4BEC-AA31-D361750276F9}"),
                ParameterIcons.ElectricInductanceParameter)
        { }
    }
}
