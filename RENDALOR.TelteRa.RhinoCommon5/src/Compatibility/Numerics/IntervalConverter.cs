/*
 * Converts between RhinoCommon intervals and the toolkit's AbsoluteInterval by copying the two
 * ends, T0 to ts and T1 to te, and reads the toolkit ends back through their Value.
 */
using System;

using RENDALOR.Numerics;
using RENDALOR.Units;
using RENDALOR.Units.Absolute;

namespace RENDALOR.TelteRa.RhinoCommon5.Compatibility.Numerics
{
    using Rhino.Geometry;
    using RENDALOR.Runtime.Converters;

    public class IntervalConverter : Converter<AbsoluteInterval, Rhino.Geometry.Interval>
    {


    #region Methods
        public override AbsoluteInterval ToRENDALOR(Rhino.Geometry.Interval interval)
        {
            return new AbsoluteInterval(
                ts: interval.T0,
                te: interval.T1);
        }

        public override Rhino.Geometry.Interval FromRENDALOR(AbsoluteInterval interval)
        {
            // The ends keep their order, so a decreasing toolkit interval stays decreasing in the
            // host.
            return new Rhino.Geometry.Interval(
                t0: interval.T0.Value,
                t1: interval.T1.Value);
        }
    #endregion

    }
}
