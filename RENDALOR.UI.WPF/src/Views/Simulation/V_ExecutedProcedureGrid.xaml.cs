/*
 * Sizes the procedure grid view's procedure panels and its collapsible past and future sections to
 * fit the control. On load it wires the two toggles and runs one layout pass. After that, each
 * size change and each change to the minimum procedure width works out how many procedure columns
 * fit and gives every panel named procedure the same width. Section heights follow the main grid,
 * and each section keeps a remembered height so it reopens at its last size. Dispose detaches the
 * handlers.
 */
using RENDALOR.UI.Attributes;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Xceed.Wpf.AvalonDock.Controls;

namespace RENDALOR.UI.WPF.Views.Simulation
{
    /// <summary>
    /// Interaction logic for V_ExecutedProcedureGrid.xaml
    /// </summary>
    [NavigationAttribute("ExecutedProcedureGrid")]
    public partial class V_ExecutedProcedureGrid : UserControl, IDisposable
    {
        private double _lastKnownPastHeight;
        private double _lastKnownFutureHeight;
        /// <summary>
        /// Narrowest width a procedure column may get before the number of columns is reduced.
        /// </summary>
        private double _minimumProcedureWidth = 333;

        public V_ExecutedProcedureGrid()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            SizeChanged += Resize;
        }

        public double MinimumProcedureWidth
        {
            get => _minimumProcedureWidth;
            set
            {
                _minimumProcedureWidth = value;
                // Runs layout again at once so the new minimum takes effect without waiting for a
                // resize.
                Resize(null, null);
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Detaching here means the toggle handlers are attached only once, even if the control
            // is loaded again.
            Loaded -= OnLoaded;
            pastExpansionToggle.Checked += TogglePastActions;
            pastExpansionToggle.Unchecked += TogglePastActions;
            futureExpansionToggle.Checked += ToggleFutureActions;
            futureExpansionToggle.Unchecked += ToggleFutureActions;
            Resize(null, null);
        }
        private void Resize(object sender, EventArgs e)
        {
            // Runs before the empty check, so the sections are resized even when there are no
            // procedures.
            ResizeExpanders();

            var availableWidth = ActualWidth - leftControls.ActualWidth;
            var count = procedures.Items.Count;
            if (count == 0)
            {
                return;
            }
            var columnCount = Math.Floor(availableWidth / MinimumProcedureWidth);
            // The column count is capped at the item count. For example, 1000 px of space gives
            // floor(1000/333)=3 columns, but with 2 items there are 2 columns of 500 px.
            columnCount = columnCount <= count ? columnCount : count;
            var hasLessThanOne = columnCount < 1;
            // If less than one column fits, for example 200 px of space, the single column takes
            // all the available width.
            var columnWidth = availableWidth / (hasLessThanOne ? 1 : columnCount);
            foreach (var element in procedures.FindVisualChildren<Grid>().Where(g => string.Equals(g.Name, "procedure")))
            {
                element.Width = columnWidth;
            }
        }

        private void ResizeExpanders()
        {
            // An open section follows the main grid height. A closed section keeps its height size
            // but only stores it, so it reopens at the current size.
            var size = mainGrid.ActualHeight / 3.6;
            if (pastExpansionToggle.IsChecked == true)
            {
                pastExpansionToggle.Height = size;
            }
            else
            {
                _lastKnownPastHeight = size;
            }
            if (futureExpansionToggle.IsChecked == true)
            {
                futureExpansionToggle.Height = size;
            }
            else
            {
                _lastKnownFutureHeight = size;
            }
        }

        private void TogglePastActions(object sender, RoutedEventArgs e)
        {
            if (pastExpansionToggle.IsChecked == true)
            {
                pastExpansionToggle.Height = _lastKnownPastHeight;
            }
            else
            {
                // The current height is saved before shrinking to the row's minimum, so expanding
                // the section again restores it.
                _lastKnownPastHeight = pastExpansionToggle.ActualHeight;
                pastExpansionToggle.Height = pastRowDefinition.MinHeight;
            }

        }
        private void ToggleFutureActions(object sender, RoutedEventArgs e)
        {
            if (futureExpansionToggle.IsChecked == true)
            {
                futureExpansionToggle.Height = _lastKnownFutureHeight;
            }
            else
            {
                _lastKnownFutureHeight = futureExpansionToggle.ActualHeight;
                futureExpansionToggle.Height = futureRowDefinition.MinHeight;
            }
        }

        //Reset ItemsControl Scroll position when Items being shown had changed
        //https://stackoverflow.com/questions/14183468/reset-itemscontrol-scroll-position-when-items-being-shown-had-changed/20000533#20000533
        private void OnProcedureRequestBringIntoView(object sender, System.Windows.RequestBringIntoViewEventArgs e)
        {
            // Marking the request handled stops the items control from scrolling when a procedure
            // asks to be brought into view.
            e.Handled = true;
        }

        public void Dispose()
        {
            Loaded -= OnLoaded;
            pastExpansionToggle.Checked -= TogglePastActions;
            pastExpansionToggle.Unchecked -= TogglePastActions;
            futureExpansionToggle.Checked -= ToggleFutureActions;
            futureExpansionToggle.Unchecked -= ToggleFutureActions;
            SizeChanged -= Resize;
        }
    }
}
