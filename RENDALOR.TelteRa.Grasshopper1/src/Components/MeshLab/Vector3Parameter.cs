/*
 * Abstract base for three-float parameters. X, Y and Z replace the single Value, which is passed
 * as null and removed from the written fields. GetFields writes x, y and z attributes and SetValue
 * reads them back, both with the invariant culture, so subclasses only supply the type tag, Clone
 * and the input signature.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;

namespace RENDALOR.TelteRa.Grasshopper1.Components.MeshLab
{
    [DataContract]
    public abstract class Vector3Parameter : FilterParameter
    {
        /// <summary>
        /// The components are not range-checked; any float, including a negative or zero value, is
        /// kept as given.
        /// </summary>
        [DataMember] public float X { get; private set; }
        [DataMember] public float Y { get; private set; }
        [DataMember] public float Z { get; private set; }

        protected Vector3Parameter(string type, string name, float x, float y, float z) : base(type, name, null)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public override Dictionary<string, string> GetFields()
        {
            var fields = base.GetFields();
            fields.Remove("Value".ToLowerInvariant());
            // Components are written with the invariant culture, matching the invariant parse in
            // SetValue.
            fields.Add("X".ToLowerInvariant(), X.ToString(CultureInfo.InvariantCulture));
            fields.Add("Y".ToLowerInvariant(), Y.ToString(CultureInfo.InvariantCulture));
            fields.Add("Z".ToLowerInvariant(), Z.ToString(CultureInfo.InvariantCulture));
            return fields;
        }
        /// <summary>
        /// Expects at least three strings in x, y, z order. Fewer throw IndexOutOfRangeException,
        /// and a parse failure part-way leaves the earlier components already updated.
        /// </summary>
        public override void SetValue(params string[] values)
        {
            X = float.Parse(values[0], CultureInfo.InvariantCulture);
            Y = float.Parse(values[1], CultureInfo.InvariantCulture);
            Z = float.Parse(values[2], CultureInfo.InvariantCulture);
        }
    }
}
