/*
 * Grasshopper parameter for procedures that previews them through the session's visuals. GetCache
 * rebuilds the shared Wrappers and Visuals lists: it collects every vertex of each procedure's
 * simulation graph and looks up a visual for each one. DrawWireframe then colors each visual and
 * copies the parameter's selection state onto it before the base drawing runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;

using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.TelteRa.RhinoCommon5.Display;
using RENDALOR.TelteRa.RhinoCommon5.Display.Visuals;
using RENDALOR.UI;
using RENDALOR.UI.Display;

using DisplaySettings = RENDALOR.UI.Display.DisplaySettings;
using IVisual = RENDALOR.UI.Display.IVisual;

using RENDALOR_Action = RENDALOR.Procedures.Actions.Action;

using RhinoObject = Rhino.DocObjects.RhinoObject;


namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Programming
{
    public class ProcedureParameter : Parameter<ProcedureWrapper, RENDALOR.Procedures.Procedure>
    {
        public ProcedureParameter()
            : base(
                  new Guid("{92EE2E75-3F34-479D-B9C7-D1B9EBC39890}"),
                  true,
                  Toolbar.CategoryName_Programming,
                  GH_Exposure.primary,
                  ParameterIcons.ProcedureParameter
                  )
        {

        }

        protected override void GetCache()
        {
            // Both caches are cleared before the CanDraw check, so a parameter that cannot draw
            // keeps no stale visuals from an earlier solution.
            Visuals.Clear();
            Wrappers.Clear();

            if(!CanDraw)
            {
                return;
            }

            // Procedures with no value, or with no simulation graph, are skipped. The list holds
            // simulation graph vertices as identifiables, not procedure wrappers.
            Wrappers =
                VolatileData.AllData(true).Cast<ProcedureWrapper>()
                .Where(w => w.Value?.SimulationGraph is not null)
                .SelectMany(w => w.Value.SimulationGraph.Vertices).Cast<IIdentifiable>().ToList();

            if (Wrappers.Count < 1)
            {
                return;
            }

            Visuals = new List<IVisual>(Wrappers.Count);

            IVisualMapper mapper = GrasshopperSession.Current.Visuals;

            foreach (IIdentifiable wrapper in Wrappers)
            {
                IVisual visual;

                // Vertices that the session mapper has no visual for are left out, so Visuals can
                // end up shorter than Wrappers.
                if(mapper.TryGetVisual(wrapper, out visual))
                {
                    Visuals.Add(visual);
                }
            }
        }

        protected override void DrawWireframe(IGH_PreviewArgs args, IRhinoVisual visual)
        {
            Colorize(visual);
            visual.IsSelected = Attributes.Selected;

            base.DrawWireframe(args, visual);
        }
    }
}
