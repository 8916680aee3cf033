using Newtonsoft.Json;
using RENDALOR.Reflection.Attributes;
using RENDALOR.UI.Display;
using RENDALOR.UI.Interactivity.Selections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RENDALOR.TelteRa.RhinoCommon5.Interactivity.Selections
{
    /// <summary>
    /// Represents a selection of rhino objects.
    /// </summary>
    /// <seealso cref="RENDALOR.UI.Interactivity.Selections.Selection{IRhinoSelectable}" />
    /// <seealso cref="System.IDisposable" />
    /// <seealso cref="RENDALOR.UI.Display.IAlternateDisplayProvider" />
    [DataContract]
    public class RhinoSelection : Selection<IRhinoSelectable>, IDisposable, IAlternateDisplayProvider
    {
        private const string SelectionSuite = "{cfc731fc-f961-41ad-9c81-eabbdc0c0845}";
        private IAlternateDisplay _display;
        #region Static Methods
        /// <summary>
        /// Creates the specified and active selector and if there is a selector collection is added to the selection.
        /// </summary>
        /// <param name="activeSelector">The active selector.</param>
        /// <param name="selector">The selector.</param>
        /// <param name="selection">The selection.</param>
        public static void Create(ISelector activeSelector, [Default(null)]List<ISelector> selector, out object selection)
        {
            selection = new RhinoSelection(activeSelector, selector);
        }

        /// <summary>
        /// Gets the properties of the selection.
        /// </summary>
        /// <param name="selection">The selection.</param>
        /// <param name="activeSelector">The active selector.</param>
        /// <param name="selector">The selector.</param>
        /// <param name="content">The content.</param>
        public static void GetProperties(object selection, out ISelector activeSelector, out IList<ISelector> selector, out IList content)
        {
            activeSelector = null;
            selector = null;
            content = null;

            // A null argument or any object that is not a RhinoSelection leaves all three outputs
            // null instead of throwing.
            var sel = selection as RhinoSelection;
            if (sel == null)
                return;

            activeSelector = sel.ActiveSelector;
            selector = sel.Selectors;
            content = (IList)sel.Items;
        }
        #endregion
        #region constructor
        /// <summary>
        /// The parameterless constructor is used when Newtonsoft.Json rebuilds a selection, so the
        /// base constructor runs without a selector.
        /// </summary>
        [JsonConstructor]
        protected RhinoSelection()
        {

        }
        /// <summary>
        /// Initializes a new instance of the <see cref="RhinoSelection"/> class.
        /// </summary>
        /// <param name="activeSelector">The active selector.</param>
        /// <param name="selectors">The selectors.</param>
        public RhinoSelection(ISelector activeSelector, IList<ISelector> selectors = null) : base(activeSelector, selectors)
        {

        }
        #endregion
        #region properties
        /// <summary>
        /// Gets the display.
        /// </summary>
        /// <value>The display.</value>
        public IAlternateDisplay Display { get { return _display; } protected set { if (!object.Equals(_display, value)) { _display = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Display))); } } }

        /// <summary>
        /// Watching starts switched on for new instances and is one of the serialized members.
        /// </summary>
        private bool _watch = true;
        /// <summary>
        /// Gets or sets a value indicating whether the document should be checked for changes.
        /// </summary>
        /// <value><c>true</c> if document should be checked; otherwise, <c>false</c>.</value>
        [System.Runtime.Serialization.DataMember]
        public bool Watch { get { return _watch; } set { if (_watch != value) { _watch = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Watch))); } } }
        #endregion
        #region methods

        public override bool Remove(IRhinoSelectable item)
        {
            if (item == null)
                return false;

            // The item's change callback is cleared before it leaves the collection, so a removed
            // item no longer reports document changes through this selection; a null item is
            // rejected before it is touched and returns false.
            item.OnDocumentObjectChanged = null;
            return base.Remove(item);
        }

        /// <summary>
        /// Initializes the display.
        /// </summary>
        public virtual void InitializeDisplay()
        {
            // An existing display is kept, so calling this again never replaces it or raises a
            // second Display change notification.
            if (Display == null)
                Display = new SelectionDisplay(this);
        }

        /// <summary>
        /// Toggles the display.
        /// </summary>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        /// <param name="propagateToParent">if set to <c>true</c> [propagate to parent].</param>
        /// <param name="propagateToChild">if set to <c>true</c> [propagate to child].</param>
        /// <param name="refresh">if set to <c>true</c> [refresh].</param>
        public void ToggleDisplay(bool enable, bool propagateToParent = true, bool propagateToChild = true, bool refresh = true)
        {
            // With no display created yet, for example before InitializeDisplay, toggling does
            // nothing, and the refresh is skipped as well.
            if (Display == null)
                return;

            Display.Enabled = enable;

            // The two propagate flags are accepted but never read here; only enable and refresh
            // take effect.
            if (refresh)
                Display.Refresh();
        }
        #endregion
        #region Dispose logic
        private bool _disposed = false;

        /// <summary>Führt anwendungsspezifische Aufgaben durch, die mit dem Freigeben, Zurückgeben oder Zurücksetzen von nicht verwalteten Ressourcen zusammenhängen.</summary>
        public void Dispose()
        {
            // Repeated calls return here, so the display and the items are released at most once
            // per instance; the flag is set before DoDispose runs, so a second call made while it
            // is still running also returns.
            if (_disposed)
                return;

            _disposed = true;
            DoDispose();
        }

        /// <summary>
        /// Does the dispose.
        /// </summary>
        protected virtual void DoDispose()
        {
            if (Display != null)
            {
                IDisposable disp = Display as IDisposable;
                // The display is switched off before it is disposed, so it stops showing even when
                // it does not implement IDisposable and is never released.
                Display.Enabled = false;

                if (disp != null)
                    disp.Dispose();
            }

            // Only items that implement IDisposable are released; the others are skipped, and none
            // of them is removed from the selection.
            using (var enumerator = Items.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var dis = enumerator.Current as IDisposable;
                    if (dis != null)
                        dis.Dispose();
                }
            }
        }
        #endregion
    }
}
