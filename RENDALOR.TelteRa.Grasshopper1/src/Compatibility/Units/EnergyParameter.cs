/*
 * Grasshopper parameter for Energy values in unit J, built on EnergyWrapper, with a fixed Guid and
 * icon passed to the base constructor.
 */
using RENDALOR.Units.Energy;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class EnergyParameter : MeasurementParameter<EnergyWrapper, Energy, J>
    {
        public EnergyParameter() :
            base(new Guid("{C0614833-7EE8-4A41-B7B0-8D075E7E2A45}"),
                ParameterIcons.EnergyParameter)
        { }
    }
}
