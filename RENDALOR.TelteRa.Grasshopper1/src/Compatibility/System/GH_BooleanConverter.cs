/*
 * Converts between a bool and Grasshopper's GH_Boolean in both directions, reading its Value or
 * wrapping the bool in a new one.
 */
using RENDALOR.Runtime.Converters;
using Grasshopper.Kernel.Types;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.System
{
    public class GH_BooleanConverter : Converter<bool, GH_Boolean>
    {
        public override bool ToRENDALOR(GH_Boolean boolean)
        {
            return boolean.Value;
        }

        public override GH_Boolean FromRENDALOR(bool boolean)
        {
            return new GH_Boolean(boolean);
        }
    }
}
