/*
 * Grasshopper parameter for volume, which binds VolumeWrapper, the Volume measurement and the
 * CubicMeter unit into MeasurementParameter with a fixed Guid and the volume icon.
 */
using System;

using Grasshopper.Kernel;

using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using RENDALOR.Units.Volume;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class VolumeParameter : MeasurementParameter<VolumeWrapper, Volume, CubicMeter>
    {
        public VolumeParameter() : base(new Guid("{DA497505-1B8E-4391-8830-964F5B29B8A1}"),
                                        ParameterIcons.VolumeParameter) { }
    }
}
