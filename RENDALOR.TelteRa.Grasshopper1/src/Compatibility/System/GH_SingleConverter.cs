/*
 * Converts GH_Number to float and back; precision is lost narrowing from double, and global:: is
 * needed because the enclosing Compatibility.System namespace would otherwise shadow the root
 * System.
 */
using System;
using RENDALOR.Runtime;
using RENDALOR.Runtime.Converters;
using Grasshopper.Kernel.Types;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.System
{
  public class GH_SingleConverter : RENDALOR.Runtime.Converters.Converter<float, GH_Number>
  {
    public override float ToRENDALOR(GH_Number number) => global::System.Convert.ToSingle(number.Value);

    public override GH_Number FromRENDALOR(float number) => new GH_Number(number);
  }
}
