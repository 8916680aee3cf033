/*
 * Bounded numeric parameter tagged RichAbsPerc. Min, Max and Value are all handled by
 * BoundedNumericParameter, and Clone rebuilds an instance from those same three strings.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.TelteRa.Grasshopper1.Components.MeshLab
{
    [DataContract]
    public class AbsolutePercentageParameter : BoundedNumericParameter
    {
        [JsonConstructor]
        public AbsolutePercentageParameter(string name, string min, string max, string value) :
            base("RichAbsPerc", name, min, max, value)
        { }

        public override FilterParameter Clone()
        {
            return new AbsolutePercentageParameter(Name, Min, Max, Value);
        }
    }
}
