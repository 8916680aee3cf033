/*
 * A located visual that keeps the plane its children last knew and refreshes their location.
 */
using Rhino.Geometry;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Objects
{
    public interface IRhinoMobileReferenceVisual: IRhinoLocatedVisual
    {
        Plane? LastLocationKnownByChildren { get; }
        void RefreshChildrenLocation(Transform? transformation);
    }
}
