/*
 * Converts between Guid and GH_Guid; the base is fully qualified because using System also imports
 * System.Converter with two type parameters.
 */
using System;
using RENDALOR.Runtime;
using RENDALOR.Runtime.Converters;
using Grasshopper.Kernel.Types;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.System
{
  public class GH_GuidConverter : RENDALOR.Runtime.Converters.Converter<Guid, GH_Guid>
  {
    public override Guid ToRENDALOR(GH_Guid guid) => guid.Value;

    public override GH_Guid FromRENDALOR(Guid guid) => new GH_Guid(guid);
  }
}
