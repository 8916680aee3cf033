/*
 * Code-behind for the V_Fonts.xaml user control; all layout is in markup, and the class carries
 * only a Navigation attribute.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using RENDALOR.UI;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.Interactivity;
using RENDALOR.UI.Composition;

namespace RENDALOR.UI.WPF.Views.Debugging
{
    /// <summary>
    /// Interaction logic for V_Fonts.xaml
    /// </summary>
    [Navigation(nameof(View.Fonts))]
    public partial class V_Fonts : UserControl
    {
        public V_Fonts() : base()
        {
            // Builds the visual tree defined in the XAML.
            InitializeComponent();
        }
    }
}
