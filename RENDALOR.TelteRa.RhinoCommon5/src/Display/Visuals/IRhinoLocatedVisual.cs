/*
 * A Rhino visual that also exposes where it is placed, as a plane.
 */
using System;
using RENDALOR.UI.Display;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals
{
    public interface IRhinoLocatedVisual : IEquatable<IVisual>, IRhinoVisual
    {
        Plane  Location { get; }
    }
}
