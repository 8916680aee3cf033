/*
 * Enumeration parameter that holds an integer Value plus a list of key/label options. Render takes
 * the base Param element, strips its closing />, appends one enum_valN attribute per option and
 * closes the element again, so the chosen integer and the option table go out in a single tag. The
 * input itself is an optional int defaulting to Value.
 */
using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;

namespace RENDALOR.TelteRa.Grasshopper1.Components.MeshLab
{
    [DataContract]
    public partial class EnumParameter : FilterParameter
    {
        [DataMember] public List<KeyValuePair<int, string>> Options { get; private set; }

        public EnumParameter(string name, List<KeyValuePair<int, string>> options, int value)
            : base("RichEnum", name, value.ToString(CultureInfo.InvariantCulture))
        {
            // The list is kept by reference, and Clone passes the same list to the copy, so a
            // change to it shows in both.
            Options = options;
        }

        public override FilterParameter Clone()
        {
            return new EnumParameter(Name, Options, int.Parse(Value, CultureInfo.InvariantCulture));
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

        public override string Render(string indent)
        {
            string end = "/>";
            // Removing /> reopens the element so the option attributes can follow the base fields
            // before it is closed again.
            var builder = new StringBuilder(base.Render(indent).Replace(end, ""));
            for (int i = 0; i < Options.Count; i++)
            {
                var o = Options[i];
                // Example: an option with key 2 and label Plane appends enum_val2="Plane".
                builder.Append(string.Format(" enum_val{0}=\"{1}\"", o.Key, o.Value));
            }
            builder.Append(end);
            return builder.ToString().TrimEnd();
        }
    }
}
