/*
 * Grasshopper parameter for Mass values in unit kg, built on MassWrapper, with a fixed Guid and
 * icon passed to the base constructor.
 */
using RENDALOR.Units.Mass;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class MassParameter : MeasurementParameter<MassWrapper, Mass, kg>
    {
        public MassParameter() :
            base(new Guid("{F211F3B2-75D6-4D18-B232-AA5A0DE52984}"),
                ParameterIcons.MassParameter)
        { }
    }
}
