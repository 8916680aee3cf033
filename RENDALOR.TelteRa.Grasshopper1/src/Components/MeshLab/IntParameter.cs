/*
 * Integer parameter that stores its value as text. It exposes an optional int input whose default,
 * like the copy Clone makes, is parsed back from that text with the invariant culture.
 */
using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;

namespace RENDALOR.TelteRa.Grasshopper1.Components.MeshLab
{
    [DataContract]
    public class IntParameter : FilterParameter
    {
        public IntParameter(string name, int value) :
            base("RichInt", name, value.ToString())
        { }

        public override FilterParameter Clone()
        {
            // The copy keeps Name and Value only; Description and Tooltip must be set again on it.
            return new IntParameter(Name, int.Parse(Value, CultureInfo.InvariantCulture));
        }

        public override List<ParameterSignature> GetSignatures()
        {
            return new List<ParameterSignature>
            {
                new ParameterSignature(
                    isOptional: true,
                    paramType: typeof(int),
                    name: Name,
                    description: Description,
                    setIndex: -1,
                    attributes: new List<System.Attribute>
                    {
                        new DefaultAttribute(int.Parse(Value, CultureInfo.InvariantCulture))
                    })
            };
        }
    }
}
