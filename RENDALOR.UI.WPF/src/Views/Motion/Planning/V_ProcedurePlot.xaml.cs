/*
 * Code-behind for the motion-planning procedure plot control. The constructor only builds the
 * XAML-defined content, and the code-behind holds no plotting logic of its own.
 */
using RENDALOR.UI.WPF.Converters;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.SkiaSharp.Wpf;
using Prism.Ioc;
using SkiaSharp;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CM = System.Windows.Controls.ContextMenu;
using Prism.Unity;
using Prism.Events;
using RENDALOR.UI.Controls;
using RENDALOR.UI;
using OxyPlot.Annotations;
using System.Windows.Threading;

namespace RENDALOR.UI.WPF.Views.Motion.Planning
{
    /// <summary>
    /// Interaction logic for V_ProcedurePlot.xaml
    /// </summary>
    public partial class V_ProcedurePlot : UserControl
    {
        public V_ProcedurePlot()
        {
            // Loads the XAML content, which creates the control's named elements.
            InitializeComponent();
        }
    }
}
