/*
 * Mesh-reference parameter tagged RichMesh whose value is an integer kept as text. It exposes an
 * optional int input defaulting to that integer, and Clone rebuilds the parameter from the parsed
 * text.
 */
using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;

namespace RENDALOR.TelteRa.Grasshopper1.Components.MeshLab
{
    [DataContract]
    public class MeshParameter : FilterParameter
    {
        public MeshParameter(string name, int value) :
            base("RichMesh", name, value.ToString())
        { }

        public override FilterParameter Clone()
        {
            // The copy keeps Name and Value only; Description and Tooltip must be set again on it.
            return new MeshParameter(Name, int.Parse(Value, CultureInfo.InvariantCulture));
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
