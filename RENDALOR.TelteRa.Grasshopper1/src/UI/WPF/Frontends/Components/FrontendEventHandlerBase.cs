using System.ComponentModel;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Undo;
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Frontends.ViewModels;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Frontends.Components
{
    /// <summary>
    /// Defines a handler that takes in an event signal, and calls the appropriate <see cref="IGH_DocumentModifier"/> event
    /// (such as <see cref="IGH_DocumentModifier.BeforeWork"/>) whenever that event is fired.
    /// </summary>
    public abstract class FrontendEventHandlerBase : FrontendAgentBase
    {
        #region Constructors

        /// <summary>
        /// Creates a new <see cref="FrontendEventHandlerBase"/>.
        /// </summary>
        protected FrontendEventHandlerBase(INotifyPropertyChanged frontend ) : base( frontend )
        {
        }

        #endregion
    }
}
