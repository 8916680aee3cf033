/*
 * Code-behind for a WPF UserControl whose constructor only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Views.Editors
{
    public partial class V_EditorFooter : UserControl
    {
        public V_EditorFooter()
        {
            InitializeComponent();
        }
    }
}
