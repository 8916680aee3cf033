/*
 * Abstract base for every filter parameter. It holds a type, name, description, tooltip and a
 * single text value, and turns them into one self-closing Param element. Render asks the virtual
 * GetFields for key/value pairs, so subclasses add, drop or replace attributes there, while Clone
 * and GetSignatures are left to each subclass.
 */
using RENDALOR.Reflection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace RENDALOR.TelteRa.Grasshopper1.Components.MeshLab
{
    [DataContract]
    public abstract class FilterParameter : MLXObjectBase, ICloneable<FilterParameter>
    {
        protected FilterParameter(string type, string name, string value)
        {
            Type = type;
            Name = name;
            Value = value;
        }

        public abstract FilterParameter Clone();
        public abstract List<ParameterSignature> GetSignatures();
        [DataMember] public string Type { get; private set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public string Tooltip { get; set; }
        [DataMember] public string Name { get; private set; }
        [DataMember] public string Value { get; private set; }

        public override string ToString()
        {
            return "[" + Type + "] " + Name + ": " + Description + " = " + Value;
        }

        /// <summary>
        /// Keys are the lowercased property names. A null Description or Tooltip still gets an
        /// entry and renders as an empty attribute, because concatenating a null string yields
        /// empty text.
        /// </summary>
        public virtual Dictionary<string, string> GetFields()
        {
            return new Dictionary<string, string>()
            {
                { "Type".ToLowerInvariant(), Type },
                { "Name".ToLowerInvariant(), Name },
                { "Description".ToLowerInvariant(), Description },
                { "Tooltip".ToLowerInvariant(), Tooltip },
                { "Value".ToLowerInvariant(), Value },
            };
        }

        /// <summary>
        /// Stores only the first string and throws IndexOutOfRangeException on an empty array;
        /// subclasses that hold several values override this.
        /// </summary>
        public virtual void SetValue(params string[] values)
        {
            Value = values[0];
        }

        /// <summary>
        /// Each entry from GetFields becomes key="value" after the indent and "&lt;Param". Example:
        /// type RichInt, name Steps and value 3 yield type="RichInt", name="Steps" and value="3",
        /// plus empty description and tooltip attributes if those are unset.
        /// </summary>
        public override string Render(string indent)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(indent + "<Param");
            foreach (var kvp in GetFields())
            {
                sb.Append(" " + kvp.Key + "=\"" + kvp.Value + "\"");
            }
            sb.Append("/>");
            return sb.ToString().TrimEnd();
        }
    }
}
