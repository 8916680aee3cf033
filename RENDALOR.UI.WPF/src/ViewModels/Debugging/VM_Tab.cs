using RENDALOR.UI.ViewModels;

namespace RENDALOR.UI.WPF.ViewModels.Debugging
{
    /// <summary>
    /// View model edited by the tab debugging view (V_Tab).
    /// </summary>
    public class VM_Tab : VM_Base
    {
    }
}
