#region

using System.ComponentModel;
using System.Windows.Input;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using RENDALOR.TelteRa.Grasshopper1.UI;
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.ObjectBuilders.ViewModels;

#endregion

namespace RENDALOR.TelteRa.Grasshopper1.Components.ObjectBuilders
{
    public class GHCA_ObjectBuilder : GHCA_ChildWindow<IGH_ObjectBuilder>
    {
        public GHCA_ObjectBuilder(IGH_ObjectBuilder owner)
            :
            base(owner, "ClusterProcedureBuilder")
        {
        }

        public VM_ObjectBuilder BuilderViewModel
        {
            get { return ViewModel as VM_ObjectBuilder; }
        }


        /// <summary>
        ///     Left or middle mouse has been double clicked on the element. If you implement this method,
        ///     you must return a valid response code so Grasshopper will know how to proceed.
        ///     The response actions for the double-click event must be triggered by this method, and not by MouseDown.
        /// </summary>
        /// <param name="sender">Canvas that raised the event.</param>
        /// <param name="e">Event parameters.</param>
        /// <returns>
        ///     The method must return an enumeration value which represents a valid response to
        ///     the event that just occured. Please refer to the actual enum declaration
        ///     for a description of each response.
        /// </returns>
        public override GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            // The element is deselected and the canvas redrawn before the window opens, so the
            // highlight does not remain behind it.
            Selected = false;
            sender.Refresh();

            Owner.ExpirePreview(true);


            // The modifier state is read from the WPF Keyboard at the moment the event is handled,
            // not from the mouse event arguments.
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                ((IGH_ObjectBuilder)Owner).Edit();
                // Returning Handled stops the base double-click handling, so Control+double-click
                // only runs Owner.Edit and does not open the window.
                return GH_ObjectResponse.Handled;
            }

            return base.RespondToMouseDoubleClick(sender, e);
        }

        /// <summary>
        /// Intentionally empty, so view-model property changes cause no reaction in this window.
        /// </summary>
        public override void OnValueChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }
}
