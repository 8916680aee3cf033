/*
 * Colour parameter that keeps alpha, red, green and blue as separate bytes instead of a single
 * Value. GetFields drops the base value key and writes a, r, g and b attributes. GetSignatures
 * offers an optional System.Drawing.Color input that defaults to those channels. SetValue reads
 * the four channels back in the same A, R, G, B order.
 */
using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;

namespace RENDALOR.TelteRa.Grasshopper1.Components.MeshLab
{
    [DataContract]
    public partial class ColorParameter : FilterParameter
    {
        [DataMember] public byte A { get; private set; }
        [DataMember] public byte R { get; private set; }
        [DataMember] public byte G { get; private set; }
        [DataMember] public byte B { get; private set; }

        /// <summary>
        /// Value is passed as null here because the colour lives only in A, R, G and B.
        /// </summary>
        public ColorParameter(string name, byte a, byte r, byte g, byte b) : base("RichColor", name, null)
        {
            A = a;
            R = r;
            G = g;
            B = b;
        }

        public override FilterParameter Clone()
        {
            return new ColorParameter(Name, A, R, G, B);
        }

        public override Dictionary<string, string> GetFields()
        {
            var fields = base.GetFields();
            // The value key is removed because Value stays null for colours; the four channel
            // fields replace it in the written attributes.
            fields.Remove("Value".ToLowerInvariant());
            fields.Add("A".ToLowerInvariant(), A.ToString());
            fields.Add("R".ToLowerInvariant(), R.ToString());
            fields.Add("G".ToLowerInvariant(), G.ToString());
            fields.Add("B".ToLowerInvariant(), B.ToString());
            return fields;
        }

        public override List<ParameterSignature> GetSignatures()
        {
            return new List<ParameterSignature>
            {
                new ParameterSignature(
                    isOptional: true,
                    paramType: typeof(Color),
                    name: Name,
                    description: Description,
                    setIndex: -1,
                    attributes: new List<System.Attribute>
                    {
                        new DefaultAttribute(Color.FromArgb(A, R, G, B))
                    })
            };
        }

        /// <summary>
        /// Expects at least four strings, each a decimal byte from 0 to 255, in the order A, R, G,
        /// B. Fewer strings throw IndexOutOfRangeException and a value such as 256 throws
        /// OverflowException, in either case leaving any earlier channels already changed.
        /// </summary>
        public override void SetValue(params string[] values)
        {
            A = byte.Parse(values[0], CultureInfo.InvariantCulture);
            R = byte.Parse(values[1], CultureInfo.InvariantCulture);
            G = byte.Parse(values[2], CultureInfo.InvariantCulture);
            B = byte.Parse(values[3], CultureInfo.InvariantCulture);
        }
    }
}
