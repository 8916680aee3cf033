/*
 * A WPF user control whose constructor only loads its XAML layout.
 */
using System.Windows.Controls;
using System.Windows.Markup;
using RENDALOR.UI.Attributes;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.ObjectBuilders
{
    [NavigationAttribute("ClusterProcedureBuilder")]
    public partial class V_ObjectBuilder : UserControl
    {
        public V_ObjectBuilder()
        {
            // Builds the control from its paired XAML; named elements exist only after this call.
            this.InitializeComponent();
        }
    }
}
