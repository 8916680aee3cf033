/*
 * Holds a filter's names, description and parameter list, and writes them out as an XML-like
 * filter element. Rendering nests each parameter's own Render output one Indent deeper, and
 * equality and hashing both rest on PythonName alone, so they agree when used in sets or
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace RENDALOR.TelteRa.Grasshopper1.Components.MeshLab
{
    [DataContract]
    public class FilterSignature : MLXObjectBase, ICloneable<FilterSignature>, IEquatable<FilterSignature>
    {
        [DataMember]
        public string Name { get; }
        [DataMember]
        public string PythonName { get; }
        [DataMember]
        public string Description { get; }
        [DataMember]
        public List<FilterParameter> Parameters { get; }
        [JsonConstructor]
        public FilterSignature(string name, string pythonName, string description, List<FilterParameter> parameters)
        {
            Name = name;
            PythonName = pythonName;
            Description = description;
            Parameters = parameters;
        }

        /// <summary>
        /// Each parameter is cloned through its own Clone, so edits to the copy's parameters leave
        /// the original's list untouched.
        /// </summary>
        public FilterSignature Clone()
            => new FilterSignature(Name, PythonName, Description, Parameters.Select(p => p.Clone()).ToList());

        public override string ToString()
            => $"{PythonName} ({Parameters.Count} parameters)";

        public override string Render(string indent)
        {
            var text = new StringBuilder();
            text.Append(indent + $"<filter name=\"" + Name + "\"");
            // A null or empty list takes the else branch and yields one self-closing line, e.g.
            // indent + <filter name="X"/>.
            if (Parameters?.Count > 0)
            {
                text.AppendLine(">");
                foreach (var param in Parameters)
                    text.AppendLine(param.Render(indent + Indent));
                text.AppendLine(indent + "</filter>");
            }
            else
                text.AppendLine("/>");
            // Dropping the final newline lets callers join elements with their own line breaks.
            return text.ToString().TrimEnd();
        }

        public override bool Equals(object other)
            => Equals(other as FilterSignature);

        public bool Equals(FilterSignature other)
            => other == null ? false : (this == other ? true : object.Equals(PythonName, other.PythonName));

        public override int GetHashCode()
            => PythonName.GetHashCode();
    }
}
