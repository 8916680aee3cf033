using Grasshopper.Kernel;
using RENDALOR.Kinematics.Solvers.Inverse.Constraints;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion.Settings {
    /// <summary>
    /// Provides a Grasshopper parameter for mechanism constraint instances.
    /// </summary>
    public class MechanismConstraintsParameter : Parameter<MechanismConstraintsWrapper, MechanismConstraints> {
        /// <summary>
        /// Initializes a mechanism constraint parameter.
        /// </summary>
        public MechanismConstraintsParameter() : base(new Guid("{6B4ADF61-3C57-45DA-8CF1-2C5D760BE50E}"),
                                                      false,
                                                      Resources.Toolbar.CategoryName_Motion,
                                                      GH_Exposure.tertiary,
                                                      Resources.ParameterIcons.ParameterIcons.JointConstrainsParameter) { }
    }
}
