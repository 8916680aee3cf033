/*
 * Grasshopper parameter for RENDALOR point clouds that draws each item's Rhino display cloud in
 * the viewport. On Rhino 6 or later it looks up DisplayPipeline.DrawPointCloud by reflection,
 * caches it, and draws each cloud in a single call. Otherwise it draws every point with DrawPoint,
 * plus an arrow along the point's normal when the normal is valid.
 */
using System;
using System.Linq;
using Grasshopper.Kernel;
using RENDALOR.TelteRa.RhinoCommon5.Display;
using RENDALOR.Runtime.Converters;
using RENDALOR.UI.Display;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
    public class PointCloudParameter : Parameter<PointCloudWrapper, RENDALOR.Spatial.PointCloud>
    {
        public PointCloudParameter()
            : base(Guid.Parse("{68201A48-5C6E-4258-927B-7A112E2A8FDE}"), RhinoApp.Version.Major >= 6,
                Resources.Toolbar.CategoryName_Geometry, GH_Exposure.hidden, null)
        { }

        private static global::System.Reflection.MethodInfo _displayPointCloud;

        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if (!CanDraw)
                return;

            // The lookup runs whenever the cached method is null. On Rhino 6 and later a failed
            // lookup is retried on each redraw; on earlier versions the field stays null and the
            // per-point path is used.
            if (_displayPointCloud == null && RhinoApp.Version.Major >= 6)
                _displayPointCloud =
                    typeof(DisplayPipeline).GetMethod("DrawPointCloud",
                        new[] { typeof(PointCloud), typeof(int), typeof(global::System.Drawing.Color) });

            // Selected parameters draw in the accent colour at size 3, others in the strong colour
            // at size 2.
            var color = base.Attributes.Selected ? DisplaySettings.Current.AccentColor : DisplaySettings.Current.StrongColor;
            var size = base.Attributes.Selected ? 3 : 2;
            var style = Rhino.RhinoApp.ExeVersion > 5 ? (PointStyle)4 : PointStyle.X;

            // Normal arrows are half the target axes length, converted from a Length to a plain
            // double.
            var length = RENDALOR.Runtime.Converters.Converter<RENDALOR.Units.Length.Length, double>.From(RhinoDisplaySettings.Current.TargetAxesLength) / 2;

            foreach (var pWrapper in VolatileData.AllData(true).Cast<PointCloudWrapper>())
            {
                var cloud = pWrapper.DisplayCloud;

                if (_displayPointCloud != null)
                {
                    // Hack to use compiled method to display point cloud.
                    _displayPointCloud.Invoke(args.Display, new object[] { cloud, size, color });
                    continue;
                }

                for (var i = 0; i < cloud.Count; i++)
                {
                    var point = cloud[i];
                    var pointColor = cloud.ContainsColors ? point.Color : color;
                    var normal = new Line(point.Location, point.Normal, length);
                    args.Display.DrawPoint(point.Location, style, size, pointColor);
                    if (point.Normal.IsValid)
                        args.Display.DrawArrow(normal, pointColor, 20, 0);
                }
            }
        }
    }
}
