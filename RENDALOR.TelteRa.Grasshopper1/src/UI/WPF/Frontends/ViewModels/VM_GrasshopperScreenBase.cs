using System.ComponentModel;

using RENDALOR.TelteRa.Grasshopper1.Components;
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Frontends.ViewModels;
using RENDALOR.TelteRa.RhinoCommon5.Interactivity.Gumballs;
using RENDALOR.UI.Display;
using RENDALOR.UI.WPF.ViewModels.Applications;

using Prism.Regions;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Frontends.ViewModels
{
    /// <summary>
    /// Screen base that ties a settings screen to a dynamic component, locking it while the screen
    /// is hidden and restoring its prior lock state when shown again.
    /// </summary>
    public abstract class VM_GrasshopperScreenBase : VM_RhinoScreenBase
    {
        #region Properties

        #region Other

        private GHC_Dynamic _component;

        /// <summary>
        /// Gets or sets the frontend source component.
        /// </summary>
        [Browsable( false )]
        public GHC_Dynamic Component
        {
            get => _component;
            set {
                // Equals also covers the null case, so assigning the same component twice raises
                // no change notification.
                if( Equals( _component, value ) ) {
                    return;
                }

                _component = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region User Interface

        #region UserLocked

        private bool _isLocking;

        /// <summary>
        /// <para>Gets or sets whether to automatically lock and unlock the component when navigating the screen.</para>
        /// </summary>
        [Browsable( false )]
        public bool IsLocking
        {
            get => _isLocking;
            set {
                if( _isLocking == value ) {
                    return;
                }

                _isLocking = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #endregion

        #endregion

        #region Methods

        #region UserLock Methods

        /// <summary>
        /// Holds the lock state captured by the last LockComponent call, or null when no lock cycle
        /// is pending; UnlockComponent reads it and then clears it.
        /// </summary>
        private bool? _wasComponentLocked;

        /// <inheritdoc />
        public override void OnNavigatedFrom( NavigationContext navigationContext )
        {
            base.OnNavigatedFrom( navigationContext );

            // Locking happens after the base call and only when a component is attached, since
            // LockComponent dereferences Component without a null check.
            if( Component is not null && IsLocking ) {
                LockComponent();
            }
        }

        /// <inheritdoc />
        public override void OnNavigatedTo( NavigationContext navigationContext )
        {
            // Unlocking runs before the base call so the component is already unlocked by the time
            // base navigation logic runs.
            if( IsLocking ) {
                UnlockComponent();
            }               

            base.OnNavigatedTo( navigationContext );
        }

        /// <summary>
        /// <para>Locks the component. This prevents other components from "seeing" this one in the component tree. If the component is already
        /// locked, then nothing happens. Otherwise, the original state is marked as unlocked and the component is then locked.
        /// <para>Note that the <see cref="LockComponent"/> and <see cref="UnlockComponent"/> methods are implicitly linked for a complete
        /// [un]lock cycle.</para>
        /// </para>
        /// </summary>
        public virtual void LockComponent()
        {
            // The prior state is captured before forcing the lock, so a component that was already
            // locked stays locked after the matching unlock.
            _wasComponentLocked = Component.Locked;
            Component.Locked = true;
        }

        /// <summary>
        /// <para>Unlocks the component. If the component was already unlocked, then nothing happens. A component is typically
        /// unlocked when this screen begins. This allows the upstream component tree to proceed and the associated and interactive
        /// geometry to become visible.</para>
        /// <para>Note that the <see cref="LockComponent"/> and <see cref="UnlockComponent"/> methods are implicitly linked for a complete
        /// [un]lock cycle.</para>
        /// </summary>
        public virtual void UnlockComponent( bool? forceUnlock = null )
        {
            // With no explicit argument the remembered state decides: a remembered false unlocks,
            // true restores true, and null leaves the component untouched.
            forceUnlock ??= !_wasComponentLocked;

            if( forceUnlock == true ) {
                Component.Locked = false;
            }
            else if( forceUnlock == false ) {
                // Only reached when forceUnlock is false; if it was passed explicitly while no
                // lock cycle is pending, _wasComponentLocked is null and Value throws
                // InvalidOperationException.
                Component.Locked = _wasComponentLocked!.Value;
            }

            // Clearing ends the cycle, so a second unlock without a new lock does nothing unless
            // forceUnlock is passed.
            _wasComponentLocked = null;
        }

        /// <summary>
        /// Expires the solution of the component, if any.
        /// </summary>
        /// <param name="forceRecompute">
        /// Whether to force a recompute of the component.
        /// <para><see langword="true"/> forces a recompute, <see langword="false"/> only expires the solution.</para>
        /// </param>
        public virtual void ExpireComponent( bool forceRecompute )
        {
            Component?.ExpireSolution( forceRecompute );
        }

        #endregion

        #endregion
    }
}
