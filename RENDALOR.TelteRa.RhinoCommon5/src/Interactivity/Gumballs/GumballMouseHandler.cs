using System;
using System.Linq;

using Rhino.UI;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.Input.Custom;

using RENDALOR.TelteRa.RhinoCommon5.Display;
using MouseButtons = System.Windows.Forms.MouseButtons;

namespace RENDALOR.TelteRa.RhinoCommon5.Interactivity.Gumballs {
    public class GumballMouseHandler : MouseCallback {
        public GumballMouseHandler(GumballManager manager) {
            Manager = manager;
        }

        protected GumballManager Manager { get; }

        private Gumball _selectedGumball;

        protected Gumball SelectedGumball {
            get { return _selectedGumball; }
            // Every assignment notifies listeners, including clearing to null and re-selecting the
            // same gumball.
            set {
                _selectedGumball = value;
                Manager.NotifyGumballSelectionChanged(_selectedGumball);
            }
        }

        #region Overrides

        protected override void OnMouseDown(MouseCallbackEventArgs mouse) {
            // if not left mouse button, bail
            if (mouse.Button != MouseButtons.Left) return;

            if (Manager.Gumballs.Count < 1) return;

            // get the ray projecting out from the mouse into the scene
            var pickContext = DisplayHelpers.GetPickContext(mouse.ViewportPoint);

            // figure out if we clicked a gumball object, if so, capture it...
            foreach (var gumball in Manager.Gumballs) {
                // The first gumball hit wins; set order decides which one when several overlap.
                if (!gumball.PickGumball(pickContext, null)) continue;

                SelectedGumball = gumball;

                // cancel the mouse down event
                mouse.Cancel = true;
                return;
            }

            base.OnMouseDown(mouse);
        }

        protected override void OnMouseMove(MouseCallbackEventArgs mouse) {
            // While a gumball is captured every move drags it, whatever button is reported.
            if (SelectedGumball != null) {
                SelectedGumball.CheckShiftAndControlKeys();

                // Create a ray from the mouse position and intersect that with the construction plane
                // This will determine where the center of the gumball is going to be moved to.
                Line ray;
                // The frustum line runs from the mouse into the scene; its intersection with the
                // construction plane gives the point the gumball centre follows.
                mouse.View.ActiveViewport.GetFrustumLine(mouse.ViewportPoint.X, mouse.ViewportPoint.Y, out ray);
                double u;
                // If the ray is parallel to the plane the intersection fails and u keeps whatever
                // value it was left with.
                Intersection.LinePlane(ray, mouse.View.ActiveViewport.ConstructionPlane(), out u);
                var pt = ray.PointAt(u);

                SelectedGumball.UpdateGumball(pt, ray);
                mouse.Cancel = true;
                DisplayHelpers.RedrawViewports();

                return;
            }

            // a button is held without a captured gumball, nothing to highlight
            if (mouse.Button != MouseButtons.None) {
                DisplayHelpers.RedrawViewports();
                return;
            }

            // mouse hover, need to highlight parts of gumball

            // get the ray projecting out from the mouse into the scene
            var pickContext = DisplayHelpers.GetPickContext(mouse.ViewportPoint);

            // figure out if we are over a gumball object, if so, highlight it...
            foreach (var gumball in Manager.Gumballs) {
                if (!gumball.PickGumball(pickContext, null)) continue;

                var thickness = gumball.Settings.AxisThickness;
                var length = gumball.Settings.ArrowHeadLength;

                // The hover highlight bumps sizes by one, refreshes and redraws, then restores the
                // stored values so the enlargement never persists in the settings.
                gumball.Settings.AxisThickness = thickness + 1;
                gumball.Settings.ArcThickness = thickness + 1;
                gumball.Settings.ArrowHeadLength = length + 1;
                gumball.Refresh();
                DisplayHelpers.RedrawViewports();

                // Arc thickness is restored from the axis thickness, since only axis thickness and
                // arrow length were saved.
                gumball.Settings.AxisThickness = thickness;
                gumball.Settings.ArcThickness = thickness;
                gumball.Settings.ArrowHeadLength = length;
                gumball.Refresh();

                // cancel the mouse move event
                mouse.Cancel = true;
                return;
            }

            DisplayHelpers.RedrawViewports();
        }

        protected override void OnMouseUp(MouseCallbackEventArgs mouse) {
            // if not left mouse button, bail
            if (mouse.Button != MouseButtons.Left) return;

            // Only a press that picked a gumball starts a drag, so a release without one is left
            // to the viewport.
            if (SelectedGumball == null) return;

            // Release commits the drag: apply the transform, tell listeners, then clear the
            // selection, which also raises a selection change with null.
            SelectedGumball.ApplyTransformation();
            Manager.NotifyEditedGumball(SelectedGumball);
            SelectedGumball = null;

            // cancel the mouse up event
            DisplayHelpers.RedrawViewports();
            mouse.Cancel = true;
        }

        protected override void OnMouseDoubleClick(MouseCallbackEventArgs mouse) {
            if (mouse.Button != MouseButtons.Left) {
                base.OnMouseDoubleClick(mouse);
                return;
            }

            // get the ray projecting out from the mouse into the scene
            var pickContext = DisplayHelpers.GetPickContext(mouse.ViewportPoint);

            // figure out if we clicked a gumball object
            foreach (var gumball in Manager.Gumballs) {
                if (!gumball.PickGumball(pickContext, null)) continue;

                // cancel the double click event
                mouse.Cancel = true;
            }
        }
        #endregion Overrides
    }
}
