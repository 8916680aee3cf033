using System;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.UI.Shells;
using RENDALOR.UI.Display;
using RENDALOR.UI.Interactivity.Selections;
using Prism.Regions;

namespace RENDALOR.TelteRa.RhinoCommon5.UI.WPF.ViewModels.Editors.Collections
{
    /// <summary>Represents an editor for <see cref="SelectionCollection"/>.</summary>
    [DataContract]
    public class VM_SelectionEditor : RENDALOR.UI.WPF.ViewModels.Editors.Collections.VM_SelectionEditor, IDisposable, IAlternateDisplayProvider
    {
        #region Fields

        private IAlternateDisplay display;

        #endregion

        #region Properties

        /// <summary>Gets the alternate display that is associated to this object.</summary>
        public IAlternateDisplay Display
        {
            get
            {
                return display;
            }
            protected set
            {
                // Skipping equal values avoids a redundant change notification when the same
                // display is set again.
                if (Equals(display, value))
                {
                    return;
                }

                display = value;
                OnPropertyChanged(nameof(Display));
            }
        }

        #endregion

        #region Methods

        /// <summary>Occurs when the <see cref="SelectedItem"/> property has changed.</summary>
        protected override void OnSelectedItemChanged()
        {
            base.OnSelectedItemChanged();
            // The display reads SelectedItem to set hover state, so it must redraw after the
            // selection changes.
            Display?.Refresh();
        }

        /// <summary>Performs behavior before activating selection tools.</summary>
        /// <param name="shell">The <see cref="IShell"/> providing selection services.</param>
        protected override void BeforeSelection(IShell shell)
        {
            // The display is hidden while picking so the editor's own drawing does not overlap the
            // host selection feedback; the parent is left untouched.
            ToggleDisplay(enable: false, propagateToParent: false, refresh: true);
            base.BeforeSelection(shell);
        }

        /// <summary>Performs behavior after activating selection tools.</summary>
        /// <param name="shell">The <see cref="IShell"/> providing selection services.</param>
        protected override void AfterSelection(IShell shell)
        {
            // Restored after picking, again without notifying the parent, mirroring the hide
            // above.
            ToggleDisplay(enable: true, propagateToParent: false, refresh: true);
            base.AfterSelection(shell);
        }

        /// <summary>Occurs when selection properties have changed.</summary>
        protected override void NotifySelectionPropertiesChanged()
        {
            base.NotifySelectionPropertiesChanged();
            // Parent identities and item lists feed the drawing, so a change to them requires a
            // redraw.
            Display?.Refresh();
        }

        #region Display

        /// <summary>Initializes the display object.</summary>
        public virtual void InitializeDisplay()
        {
            // Display starts null until this is called; Refresh calls elsewhere are
            // null-conditional for that reason.
            Display = new Collections.SelectionEditorDisplay(this);
        }

        /// <summary>Toggles the alternate display.</summary>
        /// <param name="enable">Specifies whether to show or hide this display.</param>
        /// <param name="propagateToParent">Specifies whether to notify the parent.</param>
        /// <param name="propagateToChild">Specifies whether to notify the children.</param>
        /// <param name="refresh">Specifies whether to refresh the display.</param>
        public void ToggleDisplay(bool enable, bool propagateToParent = true, bool propagateToChild = true, bool refresh = true)
        {
            SelectableEditorHelpers.ToggleDisplayHelper(this, enable, propagateToParent, propagateToChild, refresh);
        }

        /// <summary>Occurs when the object is navigated to.</summary>
        /// <param name="navigationContext">The navigation context.</param>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            // The base navigation runs first so state is ready before the display is shown.
            ToggleDisplay(enable: true);
        }

        /// <summary>Occurs when the object is navigated from.</summary>
        /// <param name="navigationContext">The navigation context.</param>
        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Hidden before the base navigation runs, the reverse of the order used when
            // navigating in.
            ToggleDisplay(enable: false);
            base.OnNavigatedFrom(navigationContext);
        }

        #endregion

        #endregion
    }
}
