/*
 * Gathers the mechanisms held in this parameter's volatile data, finds the visual registered for
 * each one in the current Grasshopper session, and previews them in Rhino. GetCache rebuilds the
 * shared Wrappers and Visuals lists, and the two draw overrides then render each cached visual as
 * wireframe or meshes.
 */
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using RENDALOR.Control;
using RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Objects;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.UI.Display;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Cell {
    /// <summary>
    /// Provides a Grasshopper parameter for mechanism wrappers.
    /// </summary>
    public class MechanismParameter : Parameter<MechanismWrapper, IControllableObject> {
        /// <summary>
        /// Initializes a mechanism parameter.
        /// </summary>
        public MechanismParameter() : base(new Guid("{3FE7C434-98FF-4843-905E-7BA3878930D3}"),
                                           true,
                                           Resources.Toolbar.CategoryName_Cell,
                                           GH_Exposure.secondary,
                                           Resources.ParameterIcons.ParameterIcons.MechanismParameter) { }

        /// <summary>
        /// Gets the cache render object.
        /// </summary>
        protected override void GetCache() {
            // cleanup
            Visuals.Clear();
            // Both lists are cleared before the CanDraw check, so an early return leaves nothing
            // from an earlier solution to draw.
            Wrappers.Clear();

            // check viability
            if (!CanDraw) {
                return;
            }

            // gather wrapped elements
            Wrappers = VolatileData.AllData(true)
                                   .Cast<MechanismWrapper>()
                                   .Where(wrapper => wrapper.Wrapped is IIdentifiable)
                                   .Select(w => w.Wrapped)
                                   .Cast<IIdentifiable>()
                                   .ToList();

            // handle gathering
            if (Wrappers.Count >= 1) {
                // get visuals
                IVisualMapper visuals = GrasshopperSession.Current.Visuals;
                // Capacity is the mechanism count, but the list can grow past it once component
                // visuals are added.
                Visuals = new List<IVisual>(Wrappers.Count);

                foreach (IIdentifiable identifiable in Wrappers) {
                    // Mechanisms with no registered visual are skipped, so they are not drawn.
                    if (!visuals.TryGetVisual(identifiable, out var visual)) {
                        continue;
                    }

                    MechanismVisual mechanismVisual = visual as MechanismVisual;

                    if (mechanismVisual != null) {
                        // Component visuals go in before the mechanism's own visual. A mechanism
                        // with three components yields those three, then itself.
                        Visuals.AddRange(mechanismVisual.GetComponentsVisuals(out _, out _, out _));
                    }

                    Visuals.Add(visual);
                }
            }
        }

        /// <summary>
        /// Draws the wireframe of a visual.
        /// </summary>
        /// <param name="args">Preview args.</param>
        /// <param name="visual">Visual to draw.</param>
        protected override void DrawWireframe(IGH_PreviewArgs args, RhinoCommon5.Display.Visuals.IRhinoVisual visual) {
            // Visuals that are not graph entity visuals draw nothing here.
            if (visual is IRhinoObjectGraphEntityVisual rhino) {
                rhino.TryRenderWireframe(args.Display, true);
            }
        }

        /// <summary>
        /// Draws the meshes of a visual.
        /// </summary>
        /// <param name="args">Preview args.</param>
        /// <param name="visual">Visual to draw.</param>
        protected override void DrawMeshes(IGH_PreviewArgs args, RhinoCommon5.Display.Visuals.IRhinoVisual visual) {
            if (visual is IRhinoObjectGraphEntityVisual rhino) {
                // A material is passed only when the parameter is shown and selected, giving the
                // selection highlight. When it is hidden or not selected, null is passed instead.
                rhino.TryRenderMeshes(args.Display, true, Hidden || !Attributes.Selected ? null : RhinoCommon5.Display.RhinoDisplaySettings.Current.SelectedMaterial);
            }
        }
    }
}
