/*
 * Converts between a double and Grasshopper's GH_Number by reading its Value or wrapping a new
 * one.
 */
using RENDALOR.Runtime;
using RENDALOR.Runtime.Converters;
using Grasshopper.Kernel.Types;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.System
{
  public class GH_DoubleConverter : Converter<double, GH_Number>
  {
    public override double ToRENDALOR(GH_Number number) => number.Value;

    public override GH_Number FromRENDALOR(double number) => new GH_Number(number);
  }
}
