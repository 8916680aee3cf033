using System;
using System.Collections.Generic;
using Rhino.Display;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Objects
{
    /// <summary>
    /// A visual for an entity in an object graph, tracked by the mechanisms that contain it.
    /// </summary>
    public interface IRhinoObjectGraphEntityVisual : IRhinoVisual
    {
        /// <summary>
        /// A HashSet keeps each mechanism identity only once, even when it is added more than once.
        /// </summary>
        HashSet<Guid> ParentMechanismIdentities { get; }


        /// <summary>
        /// Renders the visual using the given pipeline.
        /// 
        /// Wireframe overload with neutral flag.
        /// </summary>
        /// <param name="pipeline"></param>
        /// <param name="neutral">Enables the neutral pose.</param>
        bool TryRenderWireframe(DisplayPipeline pipeline, bool neutral);


        /// <summary>
        /// Renders the visual using the given pipeline.
        /// 
        /// Meshes overload with neutral flag.
        /// </summary>
        /// <param name="pipeline"></param>
        /// <param name="neutral">Enables the neutral pose.</param>
        /// <param name="material"></param>
        bool TryRenderMeshes(DisplayPipeline pipeline, bool neutral, DisplayMaterial? material = null);
    }
}
