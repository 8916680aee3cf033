using Grasshopper.Kernel;
using RENDALOR.Motion.Settings;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion.Settings {
    /// <summary>
    /// Provides a Grasshopper parameter for blend settings instances.
    /// </summary>
    public class BlendSettingsParameter : Parameter<BlendSettingsWrapper, BlendSettings> {
        /// <summary>
        /// Initializes a blend settings parameter.
        /// </summary>
        public BlendSettingsParameter() : base(new Guid("{3D2E28CA-D05B-40BB-8EBC-AE9F5239F2E5}"),
                                               false,
                                               Resources.Toolbar.CategoryName_Motion,
                                               GH_Exposure.secondary,
                                               Resources.ParameterIcons.ParameterIcons.BlendSettingsParameter) { }
    }
}
