/*
 * Code-behind for the simulation dashboard, which gives keyboard focus to its procedure grid once,
 * when the dashboard first loads.
 */
using RENDALOR.UI.Attributes;
using System.Windows;
using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Views.Simulation
{
    /// <summary>
    /// Interaction logic for V_SimulationDashboard.xaml
    /// </summary>    

    [Navigation("SimulationDashboard")]
    public partial class V_SimulationDashboard : UserControl
    {
        public V_SimulationDashboard()
        {
            InitializeComponent();
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing means focus is set only on the first load, not on later reloads.
            this.Loaded -= OnLoaded;
            this.procedureGrid.Focus();
        }
    }
}
