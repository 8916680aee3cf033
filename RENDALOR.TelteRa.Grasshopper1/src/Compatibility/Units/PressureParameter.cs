/*
 * Grasshopper parameter for pressure, which binds PressureWrapper, the Pressure measurement and
 * the Pascal unit into MeasurementParameter with a fixed Guid and the pressure icon.
 */
using System;

using Grasshopper.Kernel;

using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using RENDALOR.Units.Pressure;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class PressureParameter : MeasurementParameter<PressureWrapper, Pressure, Pascal>
    {
        public PressureParameter() : base(new Guid("{45AD83FB-3CC4-4971-9BC3-59780DBBFE6E}"),
                                          ParameterIcons.PressureParameter) { }
    }
}
