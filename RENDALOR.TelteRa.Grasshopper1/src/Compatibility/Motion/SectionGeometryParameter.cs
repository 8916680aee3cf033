/*
 * Grasshopper parameter for section geometry that previews its data in the viewport. Each wrapped
 * value is converted back into a Rhino curve and drawn as a wire, using a stronger color and a
 * thicker line while the parameter is selected.
 */
using System;
using System.Linq;

using Rhino.Geometry;

using Grasshopper.Kernel;

using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.Motion.Discretization;
using RENDALOR.Runtime.Converters;
using RENDALOR.UI.Display;

using Colors = System.Drawing.Color;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Motion
{
    public class SectionGeometryParameter : Parameter<SectionGeometryWrapper, ISectionGeometry>
    {
        public SectionGeometryParameter()
            : base(
                  new Guid("{73437943-4B95-4B44-AD85-23BD49446C1A}"),
                  true,
                  Toolbar.CategoryName_Geometry,
                  GH_Exposure.hidden,
                  null
                  )
        {
            
        }

        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if(!CanDraw)
            {
                return;
            }

            Colors color = Attributes.Selected ? DisplaySettings.Current.AccentColor : DisplaySettings.Current.FaintColor;
            int thickness = Attributes.Selected ? 2 : 1;

            Curve curve;

            // AllData(true) skips null items. The cast expects every item in the volatile data to
            // be a SectionGeometryWrapper and throws on any other type.
            foreach(SectionGeometryWrapper wrapper in VolatileData.AllData(true).Cast<SectionGeometryWrapper>())
            {
                curve = RENDALOR.Runtime.Converters.Converter<ISectionGeometry, Curve>.From(wrapper.Value);

                // A value that converts to null or to an invalid curve is skipped rather than
                // drawn, so one bad section does not stop the remaining ones from drawing.
                if(curve is not null && curve.IsValid)
                {
                    args.Display.DrawCurve(curve, color, thickness);
                }
            }
        }
    }
}
