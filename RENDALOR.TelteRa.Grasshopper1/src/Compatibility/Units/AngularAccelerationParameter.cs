/*
 * Grasshopper parameter for AngularAcceleration values in rad_s2, built on
 * AngularAccelerationWrapper, with a fixed Guid and icon passed to the base constructor.
 */
using RENDALOR.Units.Acceleration;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class AngularAccelerationParameter : MeasurementParameter<AngularAccelerationWrapper, AngularAcceleration, rad_s2>
    {
        public AngularAccelerationParameter() :
            base(new Guid("{BC32E558-E624-4A73-8307-C2B0F3700623}"),
                ParameterIcons.AngularAccelerationParameter)
        { }
    }
}
