using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using RENDALOR.TelteRa.Grasshopper1.Components;
using System.Windows.Forms;

namespace RENDALOR.TelteRa.Grasshopper1.UI
{
    /// <summary>
    /// Attributes that let the user cycle a GHC_Dynamic component between its overloads with
    /// keyboard shortcuts while it is selected.
    /// </summary>
    internal class GHCA_Dynamic : GHCA_Base<GHC_Dynamic>
    {
        /// <summary>
        /// True while an overload change is in progress. Changing the overload re-binds canvas
        /// events, and this flag stops nested calls from running the handler again.
        /// </summary>
        private bool _isHandlingKeyRelease; // required to properly handle the attached events : they are bandled to the canvas while changing the current overload, therefore, we need to prevent further (imbrigated) calls to this function
        internal GHCA_Dynamic(GHC_Dynamic component) : base(component) { }

        public override GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            // Removing the handler before adding it again keeps exactly one subscription on the
            // canvas, however many mouse-ups occur.
            sender.KeyUp -= new KeyEventHandler(OnKeyRelease);
            sender.KeyUp += new KeyEventHandler(OnKeyRelease);
            return base.RespondToMouseUp(sender, e);
        }

        // CAVEAT : less response that changeOverload, plus it's not possible to actually detect when shift is released thus there is some incrementation weirdness
        private void OnKeyRelease(object sender, KeyEventArgs eventArgs)
        {
            // Only a selected component reacts, so other components on the same canvas ignore the
            // shared KeyUp.
            if (Selected && !_isHandlingKeyRelease)
            {
                // KeyData is compared as a whole value: one exact combination moves to the next
                // overload, the other to the previous one. The finally block resets the flag even
                // when the change throws.
                if (eventArgs.KeyData == (Keys.RButton | Keys.MButton | Keys.Space | Keys.Shift)) { try { _isHandlingKeyRelease = true; ParentComponent.ChangeOverloadToNext(true); } finally { _isHandlingKeyRelease = false; } }
                else if (eventArgs.KeyData == (Keys.Back | Keys.Space | Keys.Shift)) { try { _isHandlingKeyRelease = true; ParentComponent.ChangeOverloadToPrevious(true); } finally { _isHandlingKeyRelease = false; } }
            }
        }
    }
}
