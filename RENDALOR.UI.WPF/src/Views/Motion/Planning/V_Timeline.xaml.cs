/*
 * Code-behind for the timeline view, tagged with the navigation key "Timeline". It gives keyboard
 * focus to procedureTimelines the first time the view loads.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using RENDALOR.UI.Attributes;
using Prism.Events;
using CM = System.Windows.Controls.ContextMenu;

namespace RENDALOR.UI.WPF.Views.Motion.Planning
{
    /// <summary>
    /// Interaction logic for V_Timeline.xaml
    /// </summary>
    [Navigation("Timeline")]
    public partial class V_Timeline : UserControl
    {
        public V_Timeline()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded fires again whenever the view re-enters the visual tree, so unhooking stops
            // later loads from taking focus.
            Loaded -= OnLoaded;
            this.procedureTimelines.Focus();
        }
    }
}
