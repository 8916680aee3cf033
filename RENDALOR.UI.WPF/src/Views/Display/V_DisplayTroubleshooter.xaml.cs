/*
 * Code-behind for the V_DisplayTroubleshooter.xaml user control, tagged with the
 * View.DisplayTroubleshooter name; it contains no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

using RENDALOR.UI;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.Interactivity;
using RENDALOR.UI.Composition;

namespace RENDALOR.UI.WPF.Views.Display
{
    /// <summary>
    /// Interaction logic for V_DisplayTroubleshooter.xaml
    /// </summary>
    [Navigation(nameof(View.DisplayTroubleshooter))]
    public partial class V_DisplayTroubleshooter : UserControl
    {
        public V_DisplayTroubleshooter() : base()
        {
            // Must run before the control is shown so its XAML-declared elements exist.
            InitializeComponent();
        }
    }
}
