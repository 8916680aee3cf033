/*
 * Code-behind for the motion-planning plot channel browser control. The constructor only loads its
 * XAML-defined layout.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace RENDALOR.UI.WPF.Views.Motion.Planning
{
    /// <summary>
    /// Interaction logic for V_PlotChannelBrowser.xaml
    /// </summary>
    public partial class V_PlotChannelBrowser : UserControl
    {
        public V_PlotChannelBrowser()
        {
            InitializeComponent();
        }
    }
}
