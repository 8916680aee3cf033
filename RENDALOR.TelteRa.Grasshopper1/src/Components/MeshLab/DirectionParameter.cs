/*
 * Three-component parameter tagged RichDirection. It reuses Vector3Parameter's x, y and z fields
 * and parsing, and offers an optional IDirection input whose default is a Vector3D built from X, Y
 * and Z.
 */
using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RENDALOR.TelteRa.Grasshopper1.Components.MeshLab
{
    [DataContract]
    public class DirectionParameter : Vector3Parameter
    {
        public DirectionParameter(string name, float x, float y, float z) :
            base("RichDirection", name, x, y, z)
        { }

        public override FilterParameter Clone()
        {
            // The copy gets the components and Name but not Description or Tooltip, which can only
            // be set after construction.
            return new DirectionParameter(Name, X, Y, Z);
        }

        public override List<ParameterSignature> GetSignatures()
        {
            return new List<ParameterSignature>
            {
                new ParameterSignature(
                    isOptional: true,
                    paramType: typeof(IDirection),
                    name: Name,
                    description: Description,
                    setIndex: -1,
                    attributes: new List<System.Attribute>
                    {
                        new DefaultAttribute(new Vector3D(X, Y, Z))
                    })
            };
        }
    }
}
