/*
 * Two converters between Grasshopper numbers and RENDALOR angles: one for the rad unit and one for
 * Angle. ToRENDALOR reads GH_Number.Value and sends the double through the matching double
 * converter. FromRENDALOR runs that converter backwards and wraps the result in a new GH_Number.
 */
using RENDALOR.Units.Angle;
using RENDALOR.Runtime.Converters;
using Grasshopper.Kernel.Types;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class GH_RadianConverter : Converter<rad, GH_Number>
    {
        public override rad ToRENDALOR(GH_Number angle)
            => Converter<rad, double>.To(angle.Value);
        public override GH_Number FromRENDALOR(rad angle)
            => new GH_Number(Converter<rad, double>.From(angle));
    }
    public class GH_AngleConverter : Converter<Angle, GH_Number>
    {
        public override Angle ToRENDALOR(GH_Number angle)
            => Converter<Angle, double>.To(angle.Value);
        public override GH_Number FromRENDALOR(Angle angle)
            => new GH_Number(Converter<Angle, double>.From(angle));
    }
}
