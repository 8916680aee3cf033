/*
 * Wrapper contract for measured values, carrying an IUnitizedValue helper and a flag for whether
 * that value was set explicitly.
 */
using GH_IO.Serialization;
using Grasshopper.Kernel.Types;
using RENDALOR.Units;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public interface IMeasurementWrapper : IWrapper
    {
        #region Properties
        bool IsUnitizedValueExplicit { get; set; }

        IUnitizedValue UnitHelper { get; set; }
        #endregion
    }
}
