/*
 * A Rhino visual bound to a reference, told when it moves through an optional transform.
 */
using RENDALOR.Objects;
using RENDALOR.UI.Display;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals
{
    public interface IRhinoReferencedVisual : IRhinoVisual, IReferencedVisual
    {
        void ReferenceMoved(Reference reference, Transform? toNewReferenceLocation);
    }
}
