/*
 * Keeps the selected entry of the past and future list boxes scrolled into view when either list's
 * visibility changes, subscribing in the constructor and unsubscribing in Dispose.
 */
using RENDALOR.UI.WPF.ViewModels.Simulation;
using System;
using System.Windows;
using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Views.Simulation
{
    /// <summary>
    /// Interaktionslogik für V_ExecutedProcedure.xaml
    /// </summary>
    public partial class V_ExecutedProcedure : UserControl, IDisposable
    {

        public V_ExecutedProcedure()
        {
            InitializeComponent();
            // Removing before adding keeps the handler from being attached twice to the same list.
            past.IsVisibleChanged -= OnActionsVisibityChanged;
            past.IsVisibleChanged += OnActionsVisibityChanged;
            future.IsVisibleChanged -= OnActionsVisibityChanged;
            future.IsVisibleChanged += OnActionsVisibityChanged;
        }
        private void OnActionsVisibityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The cast relies on the sender being one of the two list boxes subscribed above.
            ListBox list = (ListBox)sender;
            list.ScrollIntoView(list.SelectedItem);
        }

        public void Dispose()
        {
            past.IsVisibleChanged -= OnActionsVisibityChanged;
            future.IsVisibleChanged -= OnActionsVisibityChanged;
        }
    }
}
