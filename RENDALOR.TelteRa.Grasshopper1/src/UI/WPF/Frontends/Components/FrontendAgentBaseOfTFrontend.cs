using System.ComponentModel;

using RENDALOR.TelteRa.Grasshopper1.Reflection;
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Frontends.ViewModels;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Frontends.Components
{
    /// <summary>
    /// Defines an agent that controls exchange interactions between a frontend and a component.
    /// </summary>
    /// <typeparam name="TFrontend">
    /// The generic frontend type. This should be the generic type a <see cref="WindowDialogComponent{TFrontend}"/>'s
    /// <see cref="WindowDialogComponent{TFrontend}.ViewModel"/> property.
    /// </typeparam>
    /// <typeparam name="TFrontendObject">
    /// The frontend type. `TFrontend` is a wrapper for this informational element. For example, the frontend type may be
    /// a <see cref="VM_GrasshopperFrontendBase"/> that has an element of <see cref="VM_ScreenBase"/> at index 0; this generic
    /// argument is the <see cref="VM_ScreenBase"/> type. Note, __this type should implement `INotifyPropertyChanged`__
    /// </typeparam>
    public abstract class FrontendAgentBase<TFrontend, TFrontendObject> : FrontendAgentBase
        where TFrontend : VM_GrasshopperFrontendBase
        where TFrontendObject : class, INotifyPropertyChanged
    {
        #region Constructors

        /// <summary>
        /// Creates a new <see cref="FrontendAgentBase"/>.
        /// </summary>
        protected FrontendAgentBase( TFrontend frontend )
            : base( frontend )
        {
            // The base constructor first sets Frontend to the wrapper itself. That assignment
            // reaches OnFrontendSet, which ignores it unless the wrapper is also a
            // TFrontendObject. The wrapped object is then set here and subscribed.
            if( frontend is not null ) {
                TFrontendObject frontendObject = GetFrontendObject( frontend );
                Frontend = frontendObject;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// When defined in a derived class, returns the <typeparamref name="TFrontendObject"/> that this agent needs to synchronize.
        /// </summary>
        public abstract TFrontendObject GetFrontendObject( TFrontend frontend );

        /// <inheritdoc />
        protected override void OnFrontendSet( INotifyPropertyChanged oldFrontend,
                                               INotifyPropertyChanged frontend )
        {
            // Frontends that are not TFrontendObject are ignored. This includes null, so setting
            // Frontend to null does not unsubscribe the old frontend through this path.
            if( frontend is TFrontendObject ) {
                base.OnFrontendSet( oldFrontend, frontend );
            }
        }

        #endregion
    }
}
