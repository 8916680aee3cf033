/*
 * Converts between GH_Number and LinearSpeed. The raw double goes through the m_s double
 * converter, so the plain number is read as m_s before the explicit cast to LinearSpeed.
 */
using RENDALOR.Units.Speed;
using RENDALOR.Runtime.Converters;
using Grasshopper.Kernel.Types;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public class GH_LinearSpeedConverter : Converter<LinearSpeed, GH_Number>
    {
        public override LinearSpeed ToRENDALOR(GH_Number speed)
            => (LinearSpeed)Converter<m_s, double>.To(speed.Value);
        public override GH_Number FromRENDALOR(LinearSpeed speed)
            => new GH_Number(Converter<m_s, double>.From(speed));
    }
}
