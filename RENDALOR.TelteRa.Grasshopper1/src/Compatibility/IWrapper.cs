/*
 * Grasshopper goo contract that also exposes its wrapped object, untyped, through Wrapped.
 */
using GH_IO.Serialization;
using Grasshopper.Kernel.Types;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility
{
    public interface IWrapper : IGH_Goo
    {
        #region Properties
        object Wrapped { get; }
        #endregion
    }
}
