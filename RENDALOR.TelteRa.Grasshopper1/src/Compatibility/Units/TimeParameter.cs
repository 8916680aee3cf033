/*
 * Grasshopper parameter for time, which binds TimeWrapper, the Time measurement and the s unit
 * into MeasurementParameter with a fixed Guid and icon.
 */
using System;

using Grasshopper.Kernel;

using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using RENDALOR.Units.Time;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class TimeParameter : MeasurementParameter<TimeWrapper, Time, s>
    {
        public TimeParameter() : base(new Guid("{0EDDC7B7-1CCF-46C6-ADE3-4500A4201293}"),
                                      ParameterIcons.TimeParameter)
        { }
    }
}
