/*
 * Declares an alternate display that can be enabled and refreshed, and a disposable provider that
 * initializes it and toggles it, optionally passing the toggle to parent and child.
 */
using System;

namespace RENDALOR.UI.Display
{
    public interface IAlternateDisplay
    {
        bool Enabled { get; set; }

        void Refresh();
    }

    public interface IAlternateDisplayProvider : IDisposable
    {
        IAlternateDisplay Display { get; }

        void InitializeDisplay();
        void ToggleDisplay(
            bool enable,
            bool propagateToParent = true, 
            bool propagateToChild = true,
            bool refresh = true);
    }
}
