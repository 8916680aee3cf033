/*
 * Code-behind for a search bar control whose content is defined in its XAML markup.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Views.Filtering
{
    /// <summary>
    /// Interaction logic for V_SearchBar.xaml
    /// </summary>
    public partial class V_SearchBar : UserControl
    {
        public V_SearchBar()
        {
            // Builds the control's element tree from the XAML markup.
            InitializeComponent();
        }
    }
}
