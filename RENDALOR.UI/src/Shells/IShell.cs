/*
 * Declares a window-like shell that raises change notifications: title, size and state flags, a
 * parent it can mirror, and commands to show, hide, minimize, restore and close. It gets and sets
 * the view model of a named region, and by default the region is "Content".
 */
using System;
using System.ComponentModel;

namespace RENDALOR.UI.Shells
{
    public interface IShell : INotifyPropertyChanged
    {
        event EventHandler MinimizedOrRestored;

        bool AutoSize { get; set; }
        object DataContext { get; }
        string Title { get; set; }
        IShell ParentShell { get; set; }
        bool MimicParentState { get; set; }

        bool IsMaximized { get; }
        bool IsMinimized { get; }
        bool KeepOnTop { get; set; }


        void Close();
        void Minimize();
        void Hide();
        void Show();
        void ShowDialog();
        /// <summary>
        /// A null hint leaves the choice to the implementation; true or false asks for a specific
        /// state.
        /// </summary>
        void ToggleFullScreen(bool? hint = null);
        void ToggleKeepOnTop(bool? hint = null);
        object GetRegionViewModel(string regionName = "Content");
        bool TrySetRegionViewModel(object viewModel, string regionName = "Content");

        /// <summary>
        /// By default, restoring also restores the saved position and any shells linked to this
        /// one.
        /// </summary>
        void Restore(bool restorePosition = true, bool restoreLinkedShells = true);
        void RestrictToScreen();

        double GetPixelScale();
    }
}
