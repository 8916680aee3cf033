/*
 * Keeps a set of gumballs and one mouse handler built around this manager, and raises events that
 * the handler triggers through the notify methods when a gumball is moved or selected. Toggling
 * switches every gumball and the handler together, then redraws the viewports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.TelteRa.RhinoCommon5.Display;

namespace RENDALOR.TelteRa.RhinoCommon5.Interactivity.Gumballs {
    public class GumballManager : IDisposable {
        public event EventHandler<GumballEditedEventArgs> GumballMoved;
        protected internal void NotifyEditedGumball(Gumball gumball) {
            GumballMoved?.Invoke(this, new GumballEditedEventArgs(gumball));
        }
        public event EventHandler<GumballEditedEventArgs> GumballSelectionChanged;

        protected internal void NotifyGumballSelectionChanged(Gumball gumball) {
            GumballSelectionChanged?.Invoke(this, new GumballEditedEventArgs(gumball));
        }
        /// <summary>
        /// A hash set, so Add returns false for a gumball already held.
        /// </summary>
        protected internal HashSet<Gumball> Gumballs { get; }

        protected GumballMouseHandler MouseHandler { get; set; }

        public GumballManager() {
            Gumballs = new HashSet<Gumball>();
            MouseHandler = new GumballMouseHandler(this);
        }

        public void ToggleGumballs(bool enable) {
            foreach (var gumball in Gumballs) {
                gumball.Enabled = enable;
            }

            MouseHandler.Enabled = enable;
            DisplayHelpers.RedrawViewports();
        }

        public bool Add(Gumball gumball) {
            return this.Gumballs.Add(gumball);
        }

        public bool Remove(Guid id) {
            // Matches by identity GUID, returning false when no gumball has it.
            var gumball = this.Gumballs.FirstOrDefault(g => g.Identity.GUID.Equals(id));
            if (gumball != null) return Remove(gumball);
            return false;
        }

        public bool Remove(Gumball gumball) {
            gumball.Enabled = false;
            var result = this.Gumballs.Remove(gumball);
            gumball.Dispose();
            return result;
        }

        public void Clear() {
            // Copied first because Remove changes the set during enumeration.
            foreach (var gumball in this.Gumballs.ToList()) {
                Remove(gumball);
            }
        }

        public void Dispose() {
            // Only switches everything off; the gumballs stay in the set undisposed.
            this.ToggleGumballs(false);
        }
    }
}
