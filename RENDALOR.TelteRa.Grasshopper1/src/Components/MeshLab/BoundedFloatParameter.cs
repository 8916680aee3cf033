/*
 * Bounded numeric parameter tagged RichDynamicFloat. Its range and value handling all come from
 * BoundedNumericParameter, and Clone rebuilds it from Name, Min, Max and Value.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.TelteRa.Grasshopper1.Components.MeshLab
{
    [DataContract]
    public class BoundedFloatParameter : BoundedNumericParameter
    {
        [JsonConstructor]
        public BoundedFloatParameter(string name, string min, string max, string value) :
            base("RichDynamicFloat", name, min, max, value)
        { }

        public override FilterParameter Clone()
        {
            return new BoundedFloatParameter(Name, Min, Max, Value);
        }
    }
}
