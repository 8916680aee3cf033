using Grasshopper.Kernel;
using RENDALOR.Motion.Settings;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using System;
using Toolbar = RENDALOR.TelteRa.Grasshopper1.Resources.Toolbar;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion.Settings {
    /// <summary>
    /// Provides a Grasshopper wrapper for a motion settings instance.
    /// </summary>
    public class MotionSettingsWrapper : Wrapper<MotionSettings> {
        /// <summary>
        /// Initializes the motion settings wrapper.
        /// </summary>
        public MotionSettingsWrapper() : base("Motion Settings", "Set of settings constraining a motion.") { }
    }

    /// <summary>
    /// Provides a Grasshopper parameter for motion settings instances.
    /// </summary>
    public class MotionSettingsParameter : Parameter<MotionSettingsWrapper, MotionSettings> {
        /// <summary>
        /// Initializes a motion settings parameter.
        /// </summary>
        public MotionSettingsParameter() : base(new Guid("{78698949-CC28-44D2-A4AC-995A23E3D591}"),
                                                false,
                                                Toolbar.CategoryName_Motion,
                                                GH_Exposure.secondary,
                                                ParameterIcons.MotionSettingsParameter) { }
    }
}
