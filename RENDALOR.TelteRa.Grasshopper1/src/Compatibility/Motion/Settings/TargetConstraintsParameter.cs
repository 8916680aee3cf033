using Grasshopper.Kernel;
using RENDALOR.Kinematics.Solvers.Inverse.Constraints;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion.Settings {
    /// <summary>
    /// Provides a Grasshopper parameter for target constraint instances.
    /// </summary>
    public class TargetConstraintsParameter : Parameter<TargetConstraintsWrapper, TargetConstraints> {
        /// <summary>
        /// Initializes a target constraint parameter.
        /// </summary>
        public TargetConstraintsParameter() : base(new Guid("{91CB804F-9A58-4FDF-AAB8-216F65C5EC9F}"),
                                                   false,
                                                   Resources.Toolbar.CategoryName_Motion,
                                                   GH_Exposure.tertiary,
                                                   Resources.ParameterIcons.ParameterIcons.CartesianConstraintsParameter) { }
    }
}
