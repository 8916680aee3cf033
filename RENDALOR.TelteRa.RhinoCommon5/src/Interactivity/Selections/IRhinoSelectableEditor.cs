/*
 * Editor for Rhino selections that holds a gumball manager and the current selection, reacts to
 * selection changes, and tries to turn a selectable into another object.
 */
using System;
using System.ComponentModel;
using RENDALOR.TelteRa.RhinoCommon5.Interactivity.Gumballs;
using RENDALOR.UI.Display;
using Prism.Regions;

namespace RENDALOR.TelteRa.RhinoCommon5.Interactivity.Selections
{
    public interface IRhinoSelectableEditor : IDisposable, INavigationAware, IAlternateDisplayProvider
    {
        /// <summary>
        /// Browsable(false) keeps these members out of property grids.
        /// </summary>
        [Browsable(false)]
        GumballManager Gumballs { get; }
        [Browsable(false)]
        RhinoSelection Selection { get; }
        [Browsable(false)]
        bool WasItemJustSelected { get; set; }
        void OnSelectionChanged();
        bool TryConvertSelection(IRhinoSelectable selection, out object converted);
    }
}
