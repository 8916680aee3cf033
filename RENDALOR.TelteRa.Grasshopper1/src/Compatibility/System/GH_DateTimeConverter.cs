/*
 * Converts between DateTime and Grasshopper's GH_Time: ToRENDALOR returns the wrapped Value, and
 * FromRENDALOR wraps a DateTime in a new GH_Time.
 */
using System;
using RENDALOR.Runtime.Converters;
using Grasshopper.Kernel.Types;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.System
{
    public class GH_DateTimeConverter : RENDALOR.Runtime.Converters.Converter<DateTime, GH_Time>
    {
        public override DateTime ToRENDALOR(GH_Time time)
        {
            return time.Value;
        }

        public override GH_Time FromRENDALOR(DateTime time)
        {
            return new GH_Time(time);
        }
    }
}
