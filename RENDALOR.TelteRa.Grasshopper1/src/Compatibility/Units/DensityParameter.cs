/*
 * Grasshopper parameter for Density values in KilogramPerCubicMetre, built on DensityWrapper, with
 * a fixed Guid and icon passed to the base constructor.
 */
using Measurement.Units.Density2;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class DensityParameter : MeasurementParameter<DensityWrapper, Density, KilogramPerCubicMetre>
    {
        public DensityParameter() :
            base(new Guid("{30EFA98F-450E-439C-B983-46D84DAF71E3}"),
                ParameterIcons.DensityParameter)
        { }
    }
}
