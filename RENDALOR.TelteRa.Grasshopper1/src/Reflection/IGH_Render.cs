/*
 * Preview hooks that draw wireframes and meshes for an owning Grasshopper component.
 */
using Grasshopper.Kernel;

namespace RENDALOR.TelteRa.Grasshopper1.Reflection
{
    public interface IGH_Render
    {
        void RenderWireframe(GH_Component owner, IGH_PreviewArgs args);

        void RenderMeshes(GH_Component owner, IGH_PreviewArgs args);
    }
}
