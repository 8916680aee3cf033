/*
 * A toolbar proxy that opens the component help browser instead of adding a working component.
 * When it is created, it looks for the top-level object under the canvas cursor, preselects that
 * object in the browser if one is found, shows the browser, and returns a placeholder GHC_Dummy.
 */
using Grasshopper.Kernel;
using RENDALOR.Reflection.Attributes;
using RENDALOR.UI.WPF;
using Rhino.DocObjects;
using Rhino.Geometry;
using System;
using Expr = System.Linq.Expressions.Expression;

namespace RENDALOR.TelteRa.Grasshopper1
{
    internal class RENDALOR_DocumentationProxy : Runtime.RENDALOR_Proxy
    {
        internal static Guid Id = new Guid("{A6461399-3432-4BBA-A43B-B082B7B10855}");

        public RENDALOR_DocumentationProxy() :
            base(
                    type: null,
                    identity: Id,
                    name: UI.ToolbarManager.OrderName("Documentation", 00),
                    nickname: "Documentation",
                    description: "Look for components and read their documentation.\nDrop this component on an existing one to access its documentation.",
                    category: RENDALOR.TelteRa.Grasshopper1.Resources.Toolbar.ToolbarName_Main,
                    subcategory: RENDALOR.TelteRa.Grasshopper1.Resources.Toolbar.CategoryName_Documentation,
                    exposure: GH_Exposure.primary)
        { }

        public override IGH_DocumentObject CreateInstance()
        {
            // Either the menu or Help can be null; then the browser step is skipped, but the
            // placeholder is still returned.
            var help = Runtime.GrasshopperClient.Instance.Menu?.Help;
            // Null when there is no active canvas, so no lookup is made.
            var pos = Grasshopper.Instances.ActiveCanvas?.CursorCanvasPosition;
            IGH_DocumentObject component = null;

            if (pos != null)
            {
                // TopLevelObject is taken so that the selection names the outermost object at that
                // point.
                component = Grasshopper.Instances.ActiveCanvas?.Document?.RelevantObjectAtPoint(
                    pos.Value, GH_RelevantObjectFilter.ObjectsOnly)?.TopLevelObject;
            }

            if (help != null)
            {
                if (component != null)
                {
                    // The selection is set before the browser is shown, so it opens on the
                    // dropped-on component.
                    help.Browser.SetSelection(component);
                }

                help.ShowComponentBrowser();
            }

            return new Components.GHC_Dummy();
        }
    }
}
