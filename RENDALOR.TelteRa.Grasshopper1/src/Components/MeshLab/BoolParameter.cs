/*
 * Boolean parameter that stores its value as lowercase text, so it renders as true or false. It
 * exposes that value as an optional bool input whose default is parsed back from the text.
 */
using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RENDALOR.TelteRa.Grasshopper1.Components.MeshLab
{
    [DataContract]
    public class BoolParameter : FilterParameter
    {
        public BoolParameter(string name, bool value) :
            base("RichBool", name, value.ToString().ToLowerInvariant())
        { }

        public override FilterParameter Clone()
        {
            // bool.Parse compares case-insensitively, so it accepts the lowercase text written by
            // the constructor. The copy gets Name and Value but not Description or Tooltip.
            return new BoolParameter(Name, bool.Parse(Value));
        }

        public override List<ParameterSignature> GetSignatures()
        {
            return new List<ParameterSignature>
            {
                new ParameterSignature(
                    isOptional: true,
                    paramType: typeof(bool),
                    name: Name,
                    description: Description,
                    setIndex: -1,
                    attributes: new List<System.Attribute>
                    {
                        new DefaultAttribute(bool.Parse(Value))
                    })
            };
        }
    }
}
