using Grasshopper.Kernel;
using RENDALOR.Control;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Cell {
    /// <summary>
    /// Provides a Grasshopper parameter for controller instances.
    /// </summary>
    public class ControllerParameter : Parameter<ControllerWrapper, IController> {
        /// <summary>
        /// Initializes a controller parameter.
        /// </summary>
        public ControllerParameter() : base(new Guid("{3DCB770F-72B9-4823-9EBD-D25BE12AFB98}"),
                                            true,
                                            Resources.Toolbar.CategoryName_Cell,
                                            GH_Exposure.secondary,
                                            Resources.ParameterIcons.ParameterIcons.ControllerParameter) { }
    }
}
