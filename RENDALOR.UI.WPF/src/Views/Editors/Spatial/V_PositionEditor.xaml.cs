/*
 * Code-behind for a WPF view tagged as editor for IPosition, under navigation key
 * "PositionEditor"; it only loads its XAML.
 */
using RENDALOR.Spatial;
using RENDALOR.UI.Attributes;

namespace RENDALOR.UI.WPF.Views.Editors.Spatial
{
    /// <summary>
    /// Interaction logic for PositionEditor.xaml
    /// </summary>
    [Editor(typeof(IPosition))]
    [NavigationAttribute("PositionEditor")]
    public partial class V_PositionEditor
    {
        public V_PositionEditor()
        {
            InitializeComponent();
        }
    }
}
