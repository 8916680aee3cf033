/*
 * Converts between GH_Number and AngularAcceleration. The raw double goes through the rad_s2
 * double converter, so the plain number is read as a rad_s2 amount before the explicit cast to
 * AngularAcceleration.
 */
using RENDALOR.Units.Acceleration;
using RENDALOR.Runtime.Converters;
using Grasshopper.Kernel.Types;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class GH_AngularAccelerationConverter : Converter<AngularAcceleration, GH_Number>
    {
        public override AngularAcceleration ToRENDALOR(GH_Number acceleration)
            => (AngularAcceleration)Converter<rad_s2, double>.To(acceleration.Value);
        public override GH_Number FromRENDALOR(AngularAcceleration acceleration)
            => new GH_Number(Converter<rad_s2, double>.From(acceleration));
    }
}
