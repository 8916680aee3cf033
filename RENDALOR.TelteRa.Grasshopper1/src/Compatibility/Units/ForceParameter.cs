/*
 * Grasshopper parameter for Force values in unit N, built on ForceWrapper, with a fixed Guid and
 * icon passed to the base constructor.
 */
using RENDALOR.Units.Force;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class ForceParameter : MeasurementParameter<ForceWrapper, Force, N>
    {
        public ForceParameter() :
            base(new Guid("{AAAB7361-05AA-4E28-8DBC-580C1BF74DC9}"),
                ParameterIcons.ForceParameter)
        { }
    }
}
