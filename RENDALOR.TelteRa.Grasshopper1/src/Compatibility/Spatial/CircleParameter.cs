/*
 * Draws every Circle in the parameter's data as a Rhino circle in the viewport, converted through
 * the Circle–RhinoCircle converter; when the parameter is selected the circles use the accent
 * colour at width 2, otherwise the faint colour at width 1.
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
    using RhinoCircle = Rhino.Geometry.Circle;

    public class CircleParameter : Parameter<CircleWrapper, Circle> {
        public CircleParameter() : base(
            new global::System.Guid("{42CB0CCA-5D79-488D-8667-494B280E4F59}"), true,
            Toolbar.CategoryName_Geometry, GH_Exposure.hidden, VectorIcon) {
        }

        /// <summary>
        /// Icon of the built-in Grasshopper circle parameter; static, so it exists before the
        /// constructor's base call uses it.
        /// </summary>
        private static readonly Bitmap VectorIcon = new Param_Circle().Icon_24x24;

        public override void DrawViewportWires(IGH_PreviewArgs args) {
            if (!this.CanDraw)
                return;

            var color = this.Attributes.Selected
                ? DisplaySettings.Current.AccentColor
                : DisplaySettings.Current.FaintColor;
            int thickness = this.Attributes.Selected ? 2 : 1;
            // Null items are skipped; any other item must be a CircleWrapper for Cast to succeed.
            foreach (var wrapper in this.VolatileData.AllData(true).Cast<CircleWrapper>()) {
                args.Display.DrawCircle(Converter<Circle, RhinoCircle>.From(wrapper.Value), color, thickness);
            }
        }
    } // Spatial.CircleParameter
} // CircleParameter!
