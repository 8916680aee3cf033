/*
 * Code-behind for the execution control: a button click moves keyboard focus to the control's
 * grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace RENDALOR.UI.WPF.Views.Simulation
{
    /// <summary>
    /// Interaction logic for V_ExecutionControl.xaml
    /// </summary>
    public partial class V_ExecutionControl : UserControl
    {
        public V_ExecutionControl()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The grid takes focus from the button, and Handled stops the click from routing on to
            // parent elements.
            this.execControlGrid.Focus();
            e.Handled = true;
        }
    }
}
