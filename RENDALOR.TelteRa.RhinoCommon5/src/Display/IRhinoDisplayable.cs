/*
 * Objects that report a bounding box and draw themselves into a Rhino display pipeline.
 */
using RENDALOR.UI.Display;
using Rhino.Display;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.RhinoCommon5.Display
{
    public interface IRhinoDisplayable : IDisplayable
    {
        BoundingBox GetBoundingBox();
        void Display(DisplayPipeline pipeline);
    }
}
