/*
 * Grasshopper parameter for ElectricCapacitance values in unit F, built on
 * ElectricCapacitanceWrapper, with a fixed Guid and icon passed to the base constructor.
 */
using RENDALOR.Units.Electrical;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class ElectricCapacitanceParameter : MeasurementParameter<ElectricCapacitanceWrapper, ElectricCapacitance, F>
    {
        public ElectricCapacitanceParameter() :
            base(new Guid("{9F153585-1869-4190-AE2F-7A1DFFB430C6}"),
                ParameterIcons.ElectricCapacitanceParameter)
        { }
    }
}
