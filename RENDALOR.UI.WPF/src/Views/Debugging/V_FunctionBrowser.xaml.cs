/*
 * Code-behind for the V_FunctionBrowser.xaml user control, tagged with the string
 * "FunctionBrowser" that nameof produces from View.FunctionBrowser.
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
    /// Interaction logic for V_FunctionBrowser.xaml
    /// </summary>
    [Navigation(nameof(View.FunctionBrowser))]
    public partial class V_FunctionBrowser : UserControl
    {
        public V_FunctionBrowser() : base()
        {
            // Generated method that parses the markup into this control.
            InitializeComponent();
        }
    }
}
