using System;
using RENDALOR.UI.Display;
using Rhino.Display;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals
{
    /// <summary>
    /// Visuals cache geometry before drawing; the render methods return false when they draw
    /// nothing, so callers can fall back to another path.
    /// </summary>
    public interface IRhinoVisual : IEquatable<IVisual>, IVisual
    {
        /// <summary>
        /// Is cached?
        /// </summary>
        bool IsCached { get; }


        /// <summary>
        /// Is cache updating?
        /// </summary>
        bool IsCacheUpdating { get; }
            

        /// <summary>
        /// Clear cache
        /// </summary>
        void ClearCache();


        /// <summary>
        /// Ensure cache was loaded.
        /// </summary>
        /// <returns></returns>
        bool EnsureCache();


        /// <summary>
        /// Cache elements that are required
        /// for the visual to be displayed.
        /// </summary>
        /// <returns></returns>
        bool Cache();


        /// <summary>
        /// Render wireframe if not yet called.
        /// </summary>
        /// <returns></returns>
        bool TryRenderWireframe(DisplayPipeline pipeline);


        /// <summary>
        /// Render meshes if not yet called.
        /// </summary>
        /// <returns></returns>
        bool TryRenderMeshes(DisplayPipeline pipeline, DisplayMaterial? material = null);
    }

    /// <summary>
    /// A Rhino-drawn visual of an object of type <typeparamref name="T"/>.
    /// </summary>
    public interface IRhinoVisual<T> : IRhinoVisual, IVisual<T> where T : IIdentifiable
    {
    }
}
