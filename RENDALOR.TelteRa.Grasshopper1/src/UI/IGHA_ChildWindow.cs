/*
 * Contract for a disposable child window hosted in a shell and bound to a view model. It can be
 * initialized, shown, and hidden with an optional recompute, and it supports undo and redo. It
 * takes property change events and can swap in another view model or merge one in.
 */
using RENDALOR.UI.Shells;
using System;
using System.ComponentModel;

namespace RENDALOR.TelteRa.Grasshopper1.UI
{
    public interface IGHA_ChildWindow : IDisposable
    {
        #region Properties
        IShell Shell { get; }

        object ViewModel { get; }

        bool AutoSize { get; }

        string ViewAlias { get; }

        bool IsViewModelPersistent { get; }

        bool IsOnMainThread { get; }
        #endregion
        #region Methods
        void InitializeWindow();

        void OnViewModelSet(object oldViewModel);

        /// <summary>
        /// The signature matches PropertyChangedEventHandler, so it can subscribe to a view model's
        /// PropertyChanged event.
        /// </summary>
        void OnValueChanged(object sender, PropertyChangedEventArgs e);

        void Undo();

        void Redo();

        void FocusOnHost();

        bool TrySwapViewModel(object viewModel, bool merge);

        void ShowWindow();

        void HideWindow(bool recompute);
        #endregion
    }
}
