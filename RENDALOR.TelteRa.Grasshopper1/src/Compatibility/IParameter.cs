/*
 * Extends Grasshopper's IGH_Param with drawing and icon details, an implied nickname that can be
 * refreshed, and the wrapped value type.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility
{
    public interface IParameter : IGH_Param
    {
        #region Properties
        bool CanDraw { get; }
        Bitmap BitmapIcon { get; }
        bool IsNickNameImplied { get; set; }

        Type WrappedType { get; }
        #endregion
        #region Methods
        void SetDefaultValue(object value);
        /// <summary>
        /// Try pattern: the bool result tells whether the out value is usable.
        /// </summary>
        bool TryGetUniqueValue(out object value);

        void UpdateImpliedName();
        #endregion
    }
}
