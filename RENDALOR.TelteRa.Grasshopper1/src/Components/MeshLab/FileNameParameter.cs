/*
 * File-name parameter whose Ext is derived from Value on every SetValue call: a * followed by the
 * file's extension, written as an ext attribute beside the base fields. The constructor passes the
 * value to the base and then calls SetValue with it, so Ext is filled from the start. The input is
 * an optional string defaulting to Value.
 */
using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace RENDALOR.TelteRa.Grasshopper1.Components.MeshLab
{
    [DataContract]
    public class FileNameParameter : FilterParameter
    {
        /// <summary>
        /// Ext is not a DataMember, so data-contract serialization does not carry it; the
        /// constructor rebuilds it from Value.
        /// </summary>
        public string Ext { get; private set; }

        [JsonConstructor]
        public FileNameParameter(string name, string value) :
            base("RichSaveFile", name, value)
        { SetValue(value); }

        public override FilterParameter Clone()
        {
            return new FileNameParameter(Name, Value);
        }

        public override Dictionary<string, string> GetFields()
        {
            var fields = base.GetFields();
            fields.Add("Ext".ToLowerInvariant(), Ext);
            return fields;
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

        /// <summary>
        /// Example: C:\out\mesh.ply gives Ext *.ply. A value with no extension gives *, and a null
        /// value makes Path.GetExtension return null, so Ext is also *.
        /// </summary>
        public override void SetValue(params string[] values)
        {
            string ext = string.Empty;
            base.SetValue(values);
            ext = Path.GetExtension(Value);
            Ext = "*" + ext;
        }
    }
}
