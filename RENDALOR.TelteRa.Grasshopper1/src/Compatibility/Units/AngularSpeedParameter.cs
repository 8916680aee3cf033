/*
 * Grasshopper parameter for AngularSpeed values in rad_s, built on AngularSpeedWrapper, with a
 * fixed Guid and icon passed to the base constructor.
 */
using RENDALOR.Units.Speed;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class AngularSpeedParameter : MeasurementParameter<AngularSpeedWrapper, AngularSpeed, rad_s>
    {
        public AngularSpeedParameter() :
            base(new Guid("{F1A417C1-06EE-4F1A-8D50-DDEC54F5CC4A}"),
                ParameterIcons.AngularSpeedParameter)
        { }
    }
}
