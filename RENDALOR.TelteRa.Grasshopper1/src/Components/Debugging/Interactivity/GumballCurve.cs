/*
 * Keeps a component's curve control points in step with gumballs dragged in the Rhino viewport.
 * Each moved gumball replaces the control point stored under its GUID and triggers a delayed
 * re-solve of the owning component. Changes to the component's state show or hide the gumballs.
 * AfterWork must run before gumball edits arrive, since it sets the Component those edits expire.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using RENDALOR.Reflection;
using RENDALOR.TelteRa.Grasshopper1.Reflection;
using RENDALOR.TelteRa.RhinoCommon5.Interactivity.Gumballs;
using MouseEventHandler = System.Windows.Input.MouseEventHandler;
using Rhino.Geometry;
using Rhino.UI;
using Grasshopper;
using Rhino.Input.Custom;
using Grasshopper.Kernel.Data;
using Grasshopper.GUI.Canvas;

namespace RENDALOR.TelteRa.Grasshopper1.Components.Debugging.Interactivity
{
    public class GumballCurve : IGH_DocumentModifier 
    {
        protected const string GumballGeometrySuite = "{855DCD0B-3A41-47F1-86C4-4A85E71F7B4C}";
        protected const string GumballCurveSet      = "{1BCB44A0-8EE7-4E76-B999-4E02B6D83FF1}";

        private bool _expiredFromGumball;
        /// <summary>
        /// Keyed by gumball GUID; each entry holds a position and a weight.
        /// </summary>
        Dictionary<Guid, ControlPoint> ControlPoints { get;  }
        Curve EditedCurve { get; set; }
        GumballManager GumballManager { get; set; }
        GH_Component Component { get; set; }

        /// <summary>
        /// The gumball's GUID must already be a key. The point takes the gumball frame origin and
        /// keeps its earlier weight. The solution is expired without recomputing, and a new one is
        /// scheduled 5 ms later.
        /// </summary>
        private void OnEditedGumball(object sender, GumballEditedEventArgs e)
        {
            var pointElement = ControlPoints[e.Gumball.Identity.GUID];
            ControlPoints[e.Gumball.Identity.GUID] = new ControlPoint(e.Gumball.BaseGumball.Frame.Plane.Origin, pointElement.Weight);
            _expiredFromGumball = true;
            Component.ExpireSolution(false);
            Component.OnPingDocument().ScheduleSolution(5);


        }

        public void OnRemovedFromDocument(GH_Document document, GH_Component component)
        {
            component.ObjectChanged -= OnComponentStateChanged;
            Component = null;
            GumballManager.GumballMoved -= OnEditedGumball;
            GumballManager.ToggleGumballs(false);
            GumballManager = null;
        }

        public void AfterWork(GH_Document document, GH_Component component)
        {
            Component = component;
            // Removing before adding keeps a single subscription when AfterWork runs repeatedly.
            component.ObjectChanged -= OnComponentStateChanged;
            component.ObjectChanged += OnComponentStateChanged;
        }

        private void OnComponentStateChanged(IGH_DocumentObject sender, GH_ObjectChangedEventArgs e)
        {
            // Gumballs stay visible only while the component is neither hidden nor locked.
            GumballManager?.ToggleGumballs(!Component.Hidden && !Component.Locked);
        }
    }
}
