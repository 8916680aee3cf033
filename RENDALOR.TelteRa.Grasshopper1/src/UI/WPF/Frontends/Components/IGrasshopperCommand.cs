/*
 * WPF command that is also asynchronous and reports whether it is currently executing.
 */
using RENDALOR.Tasks;
using System.Windows.Input;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Frontends.Components
{
    public interface IGrasshopperCommand : ICommand, IAsyncCommand
    {
        #region Properties
        bool IsExecuting { get; }
        #endregion
    }
}
