/*
 * Two converters between Grasshopper numbers and RENDALOR lengths: one for the m unit and one for
 * Length. ToRENDALOR reads GH_Number.Value and sends the double through the matching double
 * converter. FromRENDALOR runs that converter backwards and wraps the result in a new GH_Number.
 */
using RENDALOR.Units.Length;
using RENDALOR.Runtime.Converters;
using Grasshopper.Kernel.Types;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class GH_MeterConverter : Converter<m, GH_Number>
    {
        public override m ToRENDALOR(GH_Number length)
            => Converter<m, double>.To(length.Value);
        public override GH_Number FromRENDALOR(m length)
            => new GH_Number(Converter<m, double>.From(length));
    }
    public class GH_LengthConverter : Converter<Length, GH_Number>
    {
        public override Length ToRENDALOR(GH_Number length)
            => Converter<Length, double>.To(length.Value);
        public override GH_Number FromRENDALOR(Length length)
            => new GH_Number(Converter<Length, double>.From(length));
    }
}
