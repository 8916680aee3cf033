/*
 * Exposes a Rhino visual mapper's clipping box, cache contents and per-object visuals. A null
 * mapper argument falls back to the current Grasshopper session's Visuals, and the result is cast
 * with "as" to RhinoVisualMapper.
 */
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.TelteRa.RhinoCommon5.Display.Visuals;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Runtime;
using RENDALOR.UI.Display;
using Rhino.Geometry;
using System.Collections.Generic;

namespace RENDALOR.TelteRa.Grasshopper1.Display.Visuals
{
    /// <summary>
    /// Represents the API for RhinoVisualMapper components.
    /// </summary>
    public class RhinoVisualMapperAPI
    {
        public static void GetProperties([Default]IVisualMapper visualMapper, out BoundingBox clippingBox)
        {
            // A mapper that is not a RhinoVisualMapper casts to null, so the output falls back to
            // BoundingBox.Empty.
            RhinoVisualMapper rhinoVisualMapper = (visualMapper ?? ((GrasshopperSession)Session.Current).Visuals) as RhinoVisualMapper;
            clippingBox = rhinoVisualMapper?.ClippingBox ?? BoundingBox.Empty;
        }
        public static void GetProperties([Default]IVisualMapper visualMapper, out ICollection<IIdentifiable> cachedObjects, out ICollection<IVisual> cachedVisuals)
        {
            RhinoVisualMapper rhinoVisualMapper = (visualMapper ?? ((GrasshopperSession)Session.Current).Visuals) as RhinoVisualMapper;
            // Both outputs come from the same Cache, so keys and values are read together; a
            // non-Rhino mapper yields null for both.
            cachedObjects = rhinoVisualMapper?.Cache.Keys;
            cachedVisuals = rhinoVisualMapper?.Cache.Values;
        }
        public static void GetVisual([Signature("Object", "Object", "")]IIdentifiable @object, [Default]IVisualMapper visualMapper, out IVisual visual)
        {
            // The success flag is discarded, so the caller relies on whatever TryGetVisual writes
            // to visual.
            _ = ((visualMapper ?? ((GrasshopperSession)Session.Current).Visuals) as RhinoVisualMapper).TryGetVisual(@object, out visual);
        }
    }
}
