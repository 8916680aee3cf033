using System;
using System.Windows.Forms;

namespace RENDALOR.UI.WPF.Helpers.WinFormHelpers
{
    /// <summary>
    /// Hands a native window handle to Windows Forms as the owner of a dialog.
    /// </summary>
    public class WindowWrapper : IWin32Window
    {
        public WindowWrapper(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }
}
