using System;
using System.ComponentModel;

using RENDALOR.TelteRa.Grasshopper1.Reflection;
using RENDALOR.UI.Display;
using RENDALOR.UI.WPF.ViewModels.Applications;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Frontends.ViewModels
{
    /// <summary>
    /// Screen base that owns an optional alternate display and passes its enabled state to a parent
    /// screen that also provides one.
    /// </summary>
    public abstract class VM_RhinoScreenBase : VM_ScreenBase, IDisposable, IAlternateDisplayProvider
    {
        #region Properties

        #region Grasshopper

        private IAlternateDisplay _display;

        /// <summary>
        /// Gets the display for this screen, if any.
        /// </summary>
        [Browsable( false )]
        public virtual IAlternateDisplay Display
        {
            get => _display;
            protected set {
                if( Equals( _display, value ) ) {
                    return;
                }

                _display = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #endregion

        #region Methods

        #region Grasshopper

        /// <summary>
        /// Initializes the <see cref="Display"/> of this screen.
        /// </summary>
        public abstract void InitializeDisplay();

        /// <summary>
        /// Toggles the correct display state based on <paramref name="enable"/>.
        /// </summary>
        /// <param name="enable">
        /// <see langword="true"/> enables the display, <see langword="false"/> disables it.
        /// </param>
        /// <param name="propagateToParent">
        /// <see langword="true"/> toggles the parent display (prior to this screen) to the opposite state. Defaults to <see langword="true"/>.
        /// </param>
        /// <param name="propagateToChild">
        /// Not used by this implementation. Defaults to <see langword="true"/>.
        /// </param>
        /// <param name="refresh">
        /// <see langword="true"/> immediately refreshes the display, <see langword="false"/> requires the user to manually refresh. Defaults to <see langword="true"/>.
        /// </param>
        public void ToggleDisplay( bool enable, bool propagateToParent = true,
                                   bool propagateToChild = true,
                                   bool refresh = true )
        {
            // The display is created lazily on first toggle; the second check covers an
            // InitializeDisplay that leaves it null, in which case nothing is toggled.
            if( Display is null ) {
                InitializeDisplay();
            }

            if( Display is null ) {
                return;
            }

            if( propagateToParent && Parent is IAlternateDisplayProvider parent ) {
                // The parent gets the opposite state, so enabling this display disables the
                // parent's. The parent receives the same refresh and always propagates further
                // up, so a chain of screens alternates on and off.
                parent.ToggleDisplay( !enable, true, true, refresh );
            }

            Display.Enabled = enable;

            // With refresh false the new state is set but not redrawn until some later Refresh
            // call.
            if( refresh ) {
                Display.Refresh();
            }
        }

        #endregion

        #region Inherited

        private bool _disposed = false;

        /// <inheritdoc />
        public void Dispose()
        {
            if( _disposed ) {
                return;
            }

            // The flag is set before DoDispose runs, so a reentrant or repeated Dispose returns at
            // once.
            _disposed = true;

            DoDispose();
        }

        /// <summary>
        /// Performs the actual disposal of this screen. When overriding, call the base method to rely on the disposal logic here.
        /// <para>This method is called from within <see cref="Dispose()"/> immediately after marking this screen as disposed.</para>
        /// </summary>
        protected virtual void DoDispose()
        {
            if( Display is not null ) {
                // The display is switched off before being disposed, so a display that is not
                // IDisposable is still left disabled.
                Display.Enabled = false;

                if( Display is IDisposable d ) {
                    d.Dispose();
                }
            }
        }

        #endregion

        #endregion
    }
}
