/*
 * WPF view code-behind for ConfigurableProcedure navigation; it only loads its markup.
 */
using RENDALOR.UI.Attributes;
using static RENDALOR.UI.Composition.View;

namespace RENDALOR.UI.WPF.Views.Catalogs.Procedures
{
    /// <summary>
    /// Interaction logic for V_ConfigurableProcedure.xaml
    /// </summary>
    [Navigation(nameof(ConfigurableProcedure))]
    public partial class V_ConfigurableProcedure
    {
        public V_ConfigurableProcedure()
        {
            // Loads the XAML, creating the named elements before anything else can use them.
            this.InitializeComponent();
        }
    }
}
