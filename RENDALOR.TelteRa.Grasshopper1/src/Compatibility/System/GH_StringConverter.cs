/*
 * Converts between a string and GH_String by reading its Value or wrapping a new one.
 */
using RENDALOR.Runtime;
using RENDALOR.Runtime.Converters;
using Grasshopper.Kernel.Types;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.System
{
  public class GH_StringConverter : Converter<string, GH_String>
  {
    public override string ToRENDALOR(GH_String text) => text.Value;

    public override GH_String FromRENDALOR(string text) => new GH_String(text);
  }
}
