using Grasshopper.Kernel;
using RENDALOR.Motion.Settings.Kinematics;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion.Settings {
    /// <summary>
    /// Provides a Grasshopper parameter for target resolvers.
    /// </summary>
    public class TargetResolverParameter : Parameter<TargetResolverWrapper, TargetResolver> {
        /// <summary>
        /// Initializes a target resolver parameter.
        /// </summary>
        public TargetResolverParameter() : base(new Guid("36a82903-a8cd-451d-8c32-9244df64f7b3"),
                                                false,
                                                Resources.Toolbar.CategoryName_Motion,
                                                GH_Exposure.hidden,
                                                Resources.ParameterIcons.ParameterIcons.MotionSettingsParameter) { }
    }
}
