/*
 * Converts between GH_Number and LinearAcceleration. The raw double goes through the m_s2 double
 * converter, so the plain number is read as an m_s2 amount before the explicit cast to
 * LinearAcceleration.
 */
using RENDALOR.Units.Acceleration;
using RENDALOR.Runtime.Converters;
using Grasshopper.Kernel.Types;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class GH_LinearAccelerationConverter : Converter<LinearAcceleration, GH_Number>
    {
        public override LinearAcceleration ToRENDALOR(GH_Number acceleration)
            => (LinearAcceleration)Converter<m_s2, double>.To(acceleration.Value);
        public override GH_Number FromRENDALOR(LinearAcceleration acceleration)
            => new GH_Number(Converter<m_s2, double>.From(acceleration));
    }
}
