/*
 * Converts between Grasshopper interval goos and absolute intervals by passing the wrapped Rhino
 * interval through the absolute-interval/Rhino-interval converter in each direction. How an
 * interval is actually mapped is decided there, not here.
 */
using Grasshopper.Kernel.Types;

using RENDALOR.Numerics;
using RENDALOR.Runtime.Converters;

using RhinoInterval = Rhino.Geometry.Interval;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Numerics
{
    public class GH_IntervalConverter : Converter<AbsoluteInterval, GH_Interval>
    {
        public override AbsoluteInterval ToRENDALOR(GH_Interval interval)
        {
            return Converter<AbsoluteInterval, RhinoInterval>.To(interval.Value);
        }

        public override GH_Interval FromRENDALOR(AbsoluteInterval interval)
        {
            return new GH_Interval(
                Converter<AbsoluteInterval, RhinoInterval>.From(interval)
                );
        }
    }
}
