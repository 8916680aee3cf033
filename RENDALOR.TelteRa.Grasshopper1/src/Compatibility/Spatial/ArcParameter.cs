/*
 * Shows the Arc values held by a Grasshopper parameter as arcs in the Rhino viewport, converting
 * each to a Rhino arc for drawing and emphasising them while the parameter is selected.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial {
    using global::System.Drawing;
    using global::System.Linq;
    using Grasshopper.Kernel;
    using Grasshopper.Kernel.Parameters;
    using RENDALOR.TelteRa.Grasshopper1.Resources;
    using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
    using RENDALOR.Runtime.Converters;
    using RENDALOR.Spatial.Curves;
    using RENDALOR.UI.Display;
    using RhinoArc = Rhino.Geometry.Arc;

    public class ArcParameter : Parameter<ArcWrapper, Arc> {
        public ArcParameter() : base(
            new global::System.Guid("{3CD33D2C-54BE-4445-83C3-C3FF56D72622}"), true,
            Toolbar.CategoryName_Geometry, GH_Exposure.hidden, NativeIcon) {
        }

        /// <summary>
        /// Borrowed from the built-in Grasshopper arc parameter; a static initializer runs before
        /// any constructor, so the icon is ready when the base call uses it.
        /// </summary>
        private static readonly Bitmap NativeIcon = new Param_Arc().Icon_24x24;

        public override void DrawViewportWires(IGH_PreviewArgs args) {
            if (!this.CanDraw)
                return;

            var color = this.Attributes.Selected
                ? DisplaySettings.Current.AccentColor
                : DisplaySettings.Current.FaintColor;
            int thickness = this.Attributes.Selected ? 2 : 1;
            // AllData(true) skips null items; Cast then requires every remaining item to be an
            // ArcWrapper, or drawing throws an InvalidCastException.
            foreach (var wrapper in this.VolatileData.AllData(true).Cast<ArcWrapper>()) {
                args.Display.DrawArc(Converter<Arc, RhinoArc>.From(wrapper.Value), color, thickness);
            }
        }
    } // Spatial.ArcParameter
} // ArcParameter!
