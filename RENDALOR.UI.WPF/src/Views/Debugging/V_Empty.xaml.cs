/*
 * Code-behind for a user control whose whole content comes from V_Empty.xaml; it adds no
 * behaviour.
 */
using System.Windows;
using System.Windows.Controls;

using RENDALOR.UI;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.Interactivity;
using RENDALOR.UI.Composition;

namespace RENDALOR.UI.WPF.Views.Debugging
{
    /// <summary>
    /// Interaction logic for V_Empty.xaml
    /// </summary>
    [Navigation(nameof(View.EmptyDebugging))]
    public partial class V_Empty : UserControl
    {
        public V_Empty() : base()
        {
            // Loads the XAML markup; without it the control stays empty.
            InitializeComponent();
        }
    }
}
