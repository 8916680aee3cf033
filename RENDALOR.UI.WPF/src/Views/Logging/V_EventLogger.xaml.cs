/*
 * Keeps a log list scrolled to its newest entry. The constructor subscribes to change events on
 * the item collection of the list named entries. Each change then selects the last item and
 * scrolls it into view, and Dispose unsubscribes.
 */
using RENDALOR.UI.Attributes;
using RENDALOR.UI.WPF.Converters;
using RENDALOR.UI.WPF.ViewModels;
using System;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Views.Logging
{
    /// <summary>
    /// Interaction logic for V_EventLogger.xaml
    /// </summary>
    [Navigation("EnventLogger")]
    public partial class V_EventLogger : UserControl, IDisposable
    {
        public V_EventLogger()
        {
            InitializeComponent();
            ((INotifyCollectionChanged)entries.Items).CollectionChanged -= OnEntriesChanged;
            ((INotifyCollectionChanged)entries.Items).CollectionChanged += OnEntriesChanged;
        }

        private void OnEntriesChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // If a reset empties the list, Count - 1 is -1, which WPF treats as no selection.
            entries.SelectedIndex = entries.Items.Count - 1;
            entries.ScrollIntoView(entries.SelectedItem);
        }

        public void Dispose()
        {
            ((INotifyCollectionChanged)entries.Items).CollectionChanged -= OnEntriesChanged;
        }
    }
}
