/*
 * Parameter contract for measured quantities. It adds a unit type that can be selected and locked,
 * and conversion from doubles to IMeasurement values and back. It also covers scaling and nickname
 * cleanup with an optional suffix.
 */
using Grasshopper.Kernel;
using RENDALOR.Units;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Units
{
    public interface IMeasurementParameter : IParameter
    {
        #region Properties
        bool IsUnitSelectionLocked { get; set; }

        Type SelectedUnit { get; set; }
        #endregion
        #region Methods
        IMeasurement Convert(double value, bool scale);

        double ConvertBack(double value);

        void ApplyScale(bool scaleValue);

        string CleanNickName(string nickName = null, string suffix = null);
        #endregion
    }
}
