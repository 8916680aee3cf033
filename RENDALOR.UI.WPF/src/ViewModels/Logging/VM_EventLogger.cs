/*
 * Holds a list of arbitrary log entries and exposes them through their default collection view, so
 * bindings can filter or sort them. New entries are accepted only while Enabled is true, but
 * removing and clearing work either way. Changing Enabled or RefreshThrottling raises a property
 * change and refreshes the view on the main thread at Normal dispatcher priority. Clear removes
 * entries one by one through the virtual RemoveEntry, so a subclass that overrides removal sees
 * every entry.
 */
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.UI.WPF.ViewModels.Editors;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace RENDALOR.UI.WPF.ViewModels.Logging
{
    public class VM_EventLogger : VM_EditorBase
    {
        private bool _enabled;
        private TimeSpan? _refreshThrottling = TimeSpan.FromMilliseconds(500);
        private object _selectedItem;

        public VM_EventLogger()
        {
            Entries = new ObservableCollection<object>();
            ClearCommand = new DelegateCommand(Clear);
            // GetDefaultView returns the same view for the same collection, so any other binding
            // to Entries shares this view's filter and sort.
            FilteredEntries = CollectionViewSource.GetDefaultView(Entries);
        }

        public virtual ObservableCollection<object> Entries { get; }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                OnPropertyChanged(nameof(Enabled));
                Refresh();
            }
        }

        public TimeSpan? RefreshThrottling
        {
            get { return _refreshThrottling; }
            set
            {
                // Static Equals handles null on either side, so setting null when the value is
                // already null does nothing.
                if (Equals(_refreshThrottling, value)) return;
                _refreshThrottling = value;
                OnPropertyChanged(nameof(RefreshThrottling));
                Refresh();
            }
        }

        /// <summary>
        /// Gets the clear command.
        /// </summary>
        public ICommand ClearCommand { get; }

        public ICollectionView FilteredEntries { get; }

        public object SelectedEntry
        {
            get { return _selectedItem; }
            set
            {
                if (Equals(_selectedItem, value)) return;
                _selectedItem = value;
                OnPropertyChanged(nameof(SelectedEntry));
            }
        }

        /// <summary>
        /// Adds an event log.
        /// </summary>
        /// <param name="entry">The event log.</param>
        public virtual void AddEntry(object entry)
        {
            // Entries added while logging is disabled are dropped, not queued.
            if (!Enabled) return;
            Entries.Add(entry);
        }

        /// <summary>
        /// Removes an event log from the collection.
        /// </summary>
        /// <param name="entry">The event log.</param>
        public virtual void RemoveEntry(object entry) => Entries.Remove(entry);

        /// <summary>
        /// Removes all event logs from the collection.
        /// </summary>
        public virtual void Clear()
        {
            // ToList takes a snapshot, so RemoveEntry can change Entries without breaking the
            // enumeration.
            foreach (var item in Entries.ToList())
                RemoveEntry(item);
        }

        /// <summary>
        /// Refreshes the filtered entries.
        /// </summary>
        protected virtual void Refresh() => UIClient.RunOnMainThread(FilteredEntries.Refresh,
            priority: DispatcherPriority.Normal);
    }
}
