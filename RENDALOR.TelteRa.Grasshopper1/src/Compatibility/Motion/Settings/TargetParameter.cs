using Grasshopper.Kernel;
using RENDALOR.TelteRa.RhinoCommon5.Display;
using RENDALOR.TelteRa.RhinoCommon5.Display.Visuals;
using RENDALOR.Motion.Settings;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using RENDALOR.UI.Display;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion.Settings {
    /// <summary>
    /// Provides a Grasshopper parameter for targets.
    /// </summary>
    public class TargetParameter : Parameter<TargetWrapper, Target> {
        /// <summary>
        /// Initializes a target parameter.
        /// </summary>
        public TargetParameter() : base(new Guid("{0312B371-820C-4C63-9054-4D08D0DDB82B}"),
                                        true,
                                        Resources.Toolbar.CategoryName_Motion,
                                        GH_Exposure.primary,
                                        Resources.ParameterIcons.ParameterIcons.TargetParameter) { }

        /// <summary>
        /// Draws the wireframe of a visual.
        /// </summary>
        /// <param name="args">Preview args.</param>
        /// <param name="widget">Widget to draw for.</param>
        protected override void DrawWireframe(IGH_PreviewArgs args, IRhinoVisual widget) {
            // colorize visual
            Colorize(widget);

            // highlight if selected
            widget.IsSelected = Attributes.Selected;
            // Colour and selection state are set on the widget first, because the base drawing
            // reads them and a selected target is shown highlighted.
            base.DrawWireframe(args, widget);
        }
    }
}
