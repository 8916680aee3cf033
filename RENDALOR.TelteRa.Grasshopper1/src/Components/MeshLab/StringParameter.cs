/*
 * Free-text parameter that stores its value unchanged and exposes it as an optional string input
 * defaulting to Value. Clone copies Name and Value only, leaving Description and Tooltip unset on
 * the copy.
 */
using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RENDALOR.TelteRa.Grasshopper1.Components.MeshLab
{
    [DataContract]
    public class StringParameter : FilterParameter
    {
        /// <summary>
        /// A null value is stored as given and renders as an empty value attribute.
        /// </summary>
        public StringParameter(string name, string value) :
            base("RichString", name, value)
        { }

        public override FilterParameter Clone()
        {
            return new StringParameter(Name, Value);
        }

        public override List<ParameterSignature> GetSignatures()
        {
            return new List<ParameterSignature>
            {
                new ParameterSignature(
                    isOptional: true,
                    paramType: typeof(string),
                    name: Name,
                    description: Description,
                    setIndex: -1,
                    attributes: new List<System.Attribute>
                    {
                        new DefaultAttribute(Value)
                    })
            };
        }
    }
}
