/*
 * Shows a window's system menu as a popup at a given point and hands the chosen command back to
 * that same window as a WM_SYSCOMMAND message. TPM_RETURNCMD makes the popup return the chosen
 * command instead of sending it, so the code can post it itself.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace RENDALOR.UI.WPF.Controls.StylableWindow
{
    public static class SystemMenuManager
    {
        public static void ShowMenu(Window targetWindow, Point menuLocation)
        {
            uint commandFlags = 0x0100; // TPM_RETURNCMD
            if (targetWindow == null)
                throw new ArgumentNullException("TargetWindow is null.");

            int menuOriginX;
            int menuOriginY;
            try
            {
                // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                // value. Coordinates outside the int range fall back to the origin instead of
                // failing.
                menuOriginX = Convert.ToInt32(menuLocation.X);
                menuOriginY = Convert.ToInt32(menuLocation.Y);
            }
            catch (OverflowException)
            {
                menuOriginX = 0;
                menuOriginY = 0;
            }

            uint message = 0x0112; // WM_SYSCOMMAND
            uint menuStart = 0;
            var windowHandle = new WindowInteropHelper(targetWindow).Handle;
            var handleSystemMenu = NativeMethods.GetSystemMenu(windowHandle, false);

            var command = NativeMethods.TrackPopupMenuEx(handleSystemMenu, commandFlags | menuStart,
                menuOriginX,
                menuOriginY, windowHandle, IntPtr.Zero);

            // Zero means the menu was dismissed without a choice, so nothing is posted.
            if (command != 0)
                NativeMethods.PostMessage(windowHandle, message, new IntPtr(command), IntPtr.Zero);
        }
    }
}
