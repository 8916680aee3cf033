/*
 * Grasshopper parameter for Frequency values in the Hz unit, built on FrequencyWrapper, with a
 * fixed Guid and icon passed to the base constructor.
 */
using RENDALOR.Units.Frequency;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class FrequencyParameter : MeasurementParameter<FrequencyWrapper, Frequency, Hz>
    {
        public FrequencyParameter() :
            base(new Guid("{FA9BDCB7-C86E-4A84-81BD-DB14E12CF505}"),
                ParameterIcons.FrequencyParameter)
        { }
    }
}
