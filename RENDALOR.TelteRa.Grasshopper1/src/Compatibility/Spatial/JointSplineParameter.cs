/*
 * Defines a hidden Grasshopper parameter for joint splines and previews its data: on each
 * wire-drawing pass every stored spline is converted to a Rhino curve, and selection picks the
 * colour and width.
 */
using System.Linq;
using Grasshopper.Kernel;
using RENDALOR.Motion.Geometry;
using RENDALOR.Runtime.Converters;
using RENDALOR.UI.Display;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
    /// <inheritdoc />
    public class JointSplineParameter : Parameter<JointSplineWrapper, IJointSpline>
    {
        #region Constructors
        /// <inheritdoc />
        public JointSplineParameter() : base(new global::System.Guid("{4C14F199-079B-4050-9FEF-849B3ADA365C}"), true, Resources.Toolbar.CategoryName_Geometry, GH_Exposure.hidden)
        {

        }
        #endregion

        #region Methods
        /// <summary>
        /// This method is called when Grasshopper wishes to draw wires on the active viewports.
        /// </summary>
        /// <param name="args"></param>
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if(!CanDraw) return;

            // Selected draws in the accent colour at width 2; otherwise the faint colour at width
            // 1.
            var color = Attributes.Selected ? DisplaySettings.Current.AccentColor : DisplaySettings.Current.FaintColor;
            var width = Attributes.Selected ? 2 : 1;

            // AllData(true) skips null items, so each element left must be a JointSplineWrapper.
            foreach (var data in VolatileData.AllData(true).Cast<JointSplineWrapper>())
            {
                var curve = Converter<IJointSpline, Curve>.From(data.Value);

                if(curve != null && curve.IsValid) args.Display.DrawCurve(curve, color, width);
            }
        }
        #endregion
    }
}
