/*
 * Hooks that add items to a component's context menu, given the document, the component and the
 * drop-down menu.
 */
using Grasshopper.Kernel;
using System.Windows.Forms;

namespace RENDALOR.TelteRa.Grasshopper1.Reflection
{
    public interface IGH_ContextMenuModifier
    {
        void AppendToContextMenuIteration(GH_Document document, GH_Component component, ToolStripDropDown menu);

        void AppendToContextMenu(GH_Document document, GH_Component component, ToolStripDropDown menu);
    }
}
