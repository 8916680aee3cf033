/*
 * Converts GH_Number to int by rounding and back by wrapping; Math.Round rounds halves to even, so
 * 2.5 gives 2 and 3.5 gives 4.
 */
using System;
using RENDALOR.Runtime;
using RENDALOR.Runtime.Converters;
using Grasshopper.Kernel.Types;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.System
{
  public class GH_IntegerConverter : RENDALOR.Runtime.Converters.Converter<int, GH_Number>
  {
    public override int ToRENDALOR(GH_Number number) => (int)Math.Round(number.Value);

    public override GH_Number FromRENDALOR(int number) => new GH_Number(number);
  }
}
