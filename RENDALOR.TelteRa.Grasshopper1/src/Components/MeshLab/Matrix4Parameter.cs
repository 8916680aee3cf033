/*
 * 4x4 matrix parameter that keeps its entries as a row-wise float array instead of Value.
 * GetFields drops the value key, and Render reopens the base Param element to append a valN
 * attribute for each entry. GetSignatures offers an optional MatrixFrame input built from the
 * entries as doubles in row-wise order. SetValue replaces the array by parsing every string it is
 * given.
 */
using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace RENDALOR.TelteRa.Grasshopper1.Components.MeshLab
{
    [DataContract]
    public partial class Matrix4Parameter : FilterParameter
    {
        [DataMember] public float[] RowWiseValues { get; private set; }

        /// <summary>
        /// The array is kept by reference and its length is not checked; Render writes as many val
        /// attributes as the array holds.
        /// </summary>
        public Matrix4Parameter(string name, float[] rowWiseValues) : base("RichMatrix44f", name, null)
        {
            RowWiseValues = rowWiseValues;
        }

        public override FilterParameter Clone()
        {
            // The array is copied, so the clone and the original do not share entries, though
            // Description and Tooltip are still not carried over.
            return new Matrix4Parameter(Name, (float[])RowWiseValues.Clone());
        }

        public override Dictionary<string, string> GetFields()
        {
            var fields = base.GetFields();
            fields.Remove("Value".ToLowerInvariant());
            return fields;
        }

        public override List<ParameterSignature> GetSignatures()
        {
            return new List<ParameterSignature>
            {
                new ParameterSignature(
                    isOptional: true,
                    paramType: typeof(MatrixFrame),
                    name: Name,
                    description: Description,
                    setIndex: -1,
                    attributes: new List<System.Attribute>
                    {
                        new DefaultAttribute(new MatrixFrame(RowWiseValues.Select(v => (double)v).ToArray(), fromColumnWise: false))
                    })
            };
        }

        /// <summary>
        /// Accepts any number of strings, for example sixteen for a full matrix. Each is parsed
        /// with the invariant culture, and a bad entry throws before RowWiseValues is replaced, so
        /// the old array survives.
        /// </summary>
        public override void SetValue(params string[] values)
        {
            RowWiseValues = values
                .Select(v => float.Parse(v, CultureInfo.InvariantCulture))
                .ToArray();
        }

        public override string Render(string indent)
        {
            string end = "/>";
            var builder = new StringBuilder(base.Render(indent).Replace(end, ""));
            // Example: entries 1, 0, 0 and so on produce val0="1" val1="0" val2="0", with indices
            // counted from zero.
            for (int i = 0; i < RowWiseValues.Length; i++)
            {
                var v = RowWiseValues[i];
                // Entries are formatted with the invariant culture, matching the invariant parse in
                // SetValue.
                builder.Append(string.Format(CultureInfo.InvariantCulture, " val{0}=\"{1}\"", i, v));
            }
            builder.Append(end);
            return builder.ToString().TrimEnd();
        }
    }
}
