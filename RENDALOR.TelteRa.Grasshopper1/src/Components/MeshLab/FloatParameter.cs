/*
 * Single-float parameter that keeps its value as invariant-culture text and exposes it as an
 * optional double input. Clone parses the text back to float and GetSignatures parses it to
 * double, both with the invariant culture, so a value such as 0.5 reads the same whatever the
 * machine's locale.
 */
using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;

namespace RENDALOR.TelteRa.Grasshopper1.Components.MeshLab
{
    [DataContract]
    public class FloatParameter : FilterParameter
    {
        /// <summary>
        /// Lowercasing changes only the letters in the text, for example turning 1E+20 into 1e+20;
        /// digits and signs are unaffected.
        /// </summary>
        public FloatParameter(string name, float value) :
            base("RichFloat", name, value.ToString(CultureInfo.InvariantCulture).ToLowerInvariant())
        { }

        public override FilterParameter Clone()
        {
            // The copy gets Name and Value only, so Description and Tooltip have to be set again
            // on it.
            return new FloatParameter(Name, float.Parse(Value, CultureInfo.InvariantCulture));
        }

        public override List<ParameterSignature> GetSignatures()
        {
            return new List<ParameterSignature>
            {
                new ParameterSignature(
                    isOptional: true,
                    paramType: typeof(double),
                    name: Name,
                    description: Description,
                    setIndex: -1,
                    attributes: new List<System.Attribute>
                    {
                        new DefaultAttribute(double.Parse(Value, CultureInfo.InvariantCulture))
                    })
            };
        }
    }
}
