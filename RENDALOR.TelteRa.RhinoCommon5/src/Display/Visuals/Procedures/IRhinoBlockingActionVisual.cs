using RENDALOR.UI.Display;
using RENDALOR.Units.Time;
using Rhino.Display;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Procedures
{
    /// <summary>
    /// These overloads draw the state at a given time and return nothing, unlike the bool-returning
    /// overloads in IRhinoVisual.
    /// </summary>
    public interface IRhinoBlockingActionVisual : IBlockingActionVisual, IRhinoActionVisual
    {
        /// <summary>
        /// Draws beginning visualization for a block of actions as wires.
        /// </summary>
        /// <param name="pipeline"></param>
        /// <param name="at"></param>
        void TryRenderWireframe(DisplayPipeline pipeline, Time at);


        /// <summary>
        /// Draws beginning visualization for a block of actions as meshes.
        /// </summary>
        /// <param name="pipeline"></param>
        /// <param name="at"></param>
        void TryRenderMeshes(DisplayPipeline pipeline, Time at);
    }
}
