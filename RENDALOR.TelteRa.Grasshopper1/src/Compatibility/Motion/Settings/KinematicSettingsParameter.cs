using Grasshopper.Kernel;
using RENDALOR.Motion.Settings.Kinematics;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion.Settings {
    /// <summary>
    /// Provides a Grasshopper parameter for kinematic settings instances.
    /// </summary>
    public class KinematicSettingsParameter : Parameter<KinematicSettingsWrapper, KinematicSettings> {
        /// <summary>
        /// Initializes a kinematic settings parameter.
        /// </summary>
        public KinematicSettingsParameter() : base(new Guid("e8f1acca-2d60-411a-9beb-76bf9f1cb4e0"),
                                                   false,
                                                   Resources.Toolbar.CategoryName_Motion,
                                                   GH_Exposure.secondary,
                                                   Resources.ParameterIcons.ParameterIcons.KinematicSettingsParameter) { }
    }
}
