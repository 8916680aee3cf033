/*
 * Code-behind for a WPF view tagged as editor for MatrixFrame, QuaternionFrame and EulerFrame,
 * under navigation key "FrameEditor"; its constructor only loads the XAML.
 */
using RENDALOR.Spatial;
using RENDALOR.UI.Attributes;

namespace RENDALOR.UI.WPF.Views.Editors.Spatial
{
    /// <summary>
    /// Interaction logic for FrameEditor.xaml
    /// </summary>
    [Editor(typeof(MatrixFrame), typeof(QuaternionFrame), typeof(EulerFrame))]
    [NavigationAttribute("FrameEditor")]
    public partial class V_FrameEditor
    {
        public V_FrameEditor()
        {
            // InitializeComponent builds the controls declared in the XAML, so it must run before
            // any of them are used.
            InitializeComponent();
        }
    }
}
