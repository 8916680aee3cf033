using Grasshopper.Kernel;
using RENDALOR.Motion.Settings;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion.Settings {
    /// <summary>
    /// Provides a Grasshopper parameter for <see cref="SpeedSettings"/> instances.
    /// </summary>
    public class SpeedSettingsParameter : Parameter<SpeedSettingsWrapper, SpeedSettings> {
        /// <summary>
        /// Initializes a speed settings parameter.
        /// </summary>
        public SpeedSettingsParameter() : base(new Guid("{6D6E2653-C476-463A-9CD5-7022AF42FF83}"),
                                                        false,
                                                        Resources.Toolbar.CategoryName_Motion,
                                                        GH_Exposure.secondary,
                                                        Resources.ParameterIcons.ParameterIcons.SpeedSettingsParameter) { }
    }
}
