using Grasshopper.Kernel;
using RENDALOR.Motion.Settings;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion.Settings {
    /// <summary>
    /// Provides a Grasshopper parameter for sync settings instances.
    /// </summary>
    public class SyncSettingsParameter : Parameter<SyncSettingsWrapper, SyncSettings> {
        /// <summary>
        /// Initializes a sync settings parameter.
        /// </summary>
        public SyncSettingsParameter() : base(new Guid("9bda2e31-f82e-42ee-aae6-1875b9ec2114"),
                                              false,
                                              Resources.Toolbar.CategoryName_Motion,
                                              GH_Exposure.secondary,
                                              Resources.ParameterIcons.ParameterIcons.SyncSettingsParameter) { }
    }
}
