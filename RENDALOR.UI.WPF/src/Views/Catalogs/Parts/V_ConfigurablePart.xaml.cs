/*
 * Code-behind for the ConfigurablePart navigation view, holding only the constructor that loads
 * its markup.
 */
using RENDALOR.UI.Attributes;
using static RENDALOR.UI.Composition.View;

namespace RENDALOR.UI.WPF.Views.Catalogs.Parts
{
    /// <summary>
    /// Interaction logic for V_ConfigurablePart.xaml
    /// </summary>
    [Navigation(nameof(ConfigurablePart))]
    public partial class V_ConfigurablePart
    {
        public V_ConfigurablePart()
        {
            // Creates and connects the elements declared in the XAML.
            this.InitializeComponent();
        }
    }
}
