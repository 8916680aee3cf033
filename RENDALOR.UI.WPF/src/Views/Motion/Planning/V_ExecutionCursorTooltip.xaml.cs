/*
 * Code-behind for a tooltip control that only builds its XAML-defined content when constructed.
 */
using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Views.Motion.Planning
{
    /// <summary>
    /// Interaction logic for V_ExecutionCursorTooltip.xaml
    /// </summary>
    public partial class V_ExecutionCursorTooltip : UserControl
    {
        public V_ExecutionCursorTooltip()
        {
            InitializeComponent();
        }
    }
}
