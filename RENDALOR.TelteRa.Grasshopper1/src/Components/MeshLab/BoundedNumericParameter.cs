/*
 * Base for numeric parameters that carry a range. Min and Max are kept as raw strings, added as
 * min and max attributes beside the base fields, and shown as a bracketed prefix on the input's
 * description. Value is parsed as a double with the invariant culture to give the default, so it
 * must use a dot as the decimal separator.
 */
using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;

namespace RENDALOR.TelteRa.Grasshopper1.Components.MeshLab
{
    [DataContract]
    public abstract class BoundedNumericParameter : FilterParameter
    {
        /// <summary>
        /// The bounds are stored as text and are never parsed, or checked against Value, in this
        /// class.
        /// </summary>
        [DataMember] public string Min { get; private set; }
        [DataMember] public string Max { get; private set; }

        protected BoundedNumericParameter(string type, string name, string min, string max, string value) : base(type, name, value)
        {
            Min = min;
            Max = max;
        }

        public override Dictionary<string, string> GetFields()
        {
            var fields = base.GetFields();
            // Dictionary.Add throws if the key already exists, so a subclass must not add min or
            // max again.
            fields.Add("Min".ToLowerInvariant(), Min);
            fields.Add("Max".ToLowerInvariant(), Max);
            return fields;
        }

        public override List<ParameterSignature> GetSignatures()
        {
            List<ParameterSignature> list = new List<ParameterSignature>();
            {
                // Example: Min 0, Max 100 and Description Size give the description "[0 - 100]
                // Size".
                list.Add(new ParameterSignature(
                    isOptional: true,
                    paramType: typeof(double),
                    name: Name,
                    description: "[" + Min + " - " + Max + "] " + Description,
                    setIndex: -1,
                    attributes: new List<System.Attribute>
                    {
                        new DefaultAttribute(double.Parse(Value, CultureInfo.InvariantCulture))
                    }));
            }
            return list;
        }

        /// <summary>
        /// Only forwards to the base, so only values[0] is stored and Min and Max stay unchanged.
        /// </summary>
        public override void SetValue(params string[] values)
        {
            base.SetValue(values);
        }
    }
}
