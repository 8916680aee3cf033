/*
 * A selectable that exposes an untyped underlying value and declares its parent identity again.
 */
using System;
using RENDALOR.TelteRa.RhinoCommon5.Interactivity.Selections;

namespace RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects
{
    public interface IGeometryBased : IRhinoSelectable
    {
        Guid? ParentIdentity { get; }
        object Value { get; }
    }
}
