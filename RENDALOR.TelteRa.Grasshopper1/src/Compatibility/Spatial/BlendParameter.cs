/*
 * Draws each Blend held by the parameter as a Rhino curve in the viewport, converting through the
 * Blend–RhinoCurve converter, with a thicker accent-coloured line while the parameter is selected.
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
    using RhinoCurve = Rhino.Geometry.Curve;

    public class BlendParameter : Parameter<BlendWrapper, Blend> {
        public BlendParameter() : base(
            new global::System.Guid("{E6B069ED-DFF4-4748-A480-D42515479320}"), true,
            Toolbar.CategoryName_Geometry, GH_Exposure.hidden, NativeIcon) {
        }

        /// <summary>
        /// Takes the icon of the built-in Grasshopper curve parameter; being static, it is set
        /// before the constructor's base call reads it.
        /// </summary>
        private static readonly Bitmap NativeIcon = new Param_Curve().Icon_24x24;

        public override void DrawViewportWires(IGH_PreviewArgs args) {
            if (!this.CanDraw)
                return;

            var color = this.Attributes.Selected
                ? DisplaySettings.Current.AccentColor
                : DisplaySettings.Current.FaintColor;
            // Selected: accent colour at width 2; otherwise faint colour at width 1. Null items
            // are skipped by AllData(true), and every other item must be a BlendWrapper.
            int thickness = this.Attributes.Selected ? 2 : 1;
            foreach (var wrapper in this.VolatileData.AllData(true).Cast<BlendWrapper>()) {
                args.Display.DrawCurve(Converter<Blend, RhinoCurve>.From(wrapper.Value), color, thickness);
            }
        }
    } // Spatial.BlendParameter
} // BlendParameter!
