/*
 * Converts between GH_Number and AngularSpeed. The raw double goes through the rad_s double
 * converter, so the plain number is read as rad_s before the explicit cast to AngularSpeed.
 */
using RENDALOR.Units.Speed;
using RENDALOR.Runtime.Converters;
using Grasshopper.Kernel.Types;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class GH_AngularSpeedConverter : Converter<AngularSpeed, GH_Number>
    {
        public override AngularSpeed ToRENDALOR(GH_Number speed)
            => (AngularSpeed)Converter<rad_s, double>.To(speed.Value);
        public override GH_Number FromRENDALOR(AngularSpeed speed)
            => new GH_Number(Converter<rad_s, double>.From(speed));
    }
}
