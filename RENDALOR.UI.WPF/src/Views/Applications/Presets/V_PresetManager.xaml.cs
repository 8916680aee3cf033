/*
 * Code-behind for a WPF user control tagged with the navigation key "PresetManager".
 */
using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Views.Applications.Presets
{
    /// <summary>
    /// Logique d'interaction pour V_PresetManager.xaml
    /// </summary>
    [RENDALOR.UI.Attributes.NavigationAttribute("PresetManager")]
    public partial class V_PresetManager : UserControl
    {
        public V_PresetManager()
        {
            // Loads the XAML-declared content; without this call the control stays empty.
            InitializeComponent();
        }
    }
}
