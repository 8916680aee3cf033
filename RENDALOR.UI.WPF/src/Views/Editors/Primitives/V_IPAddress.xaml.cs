/*
 * Declares a WPF view marked as the PropertyEditor for System.Net.IPAddress; its constructor only
 * loads the XAML-declared layout through InitializeComponent.
 */
using System.Net;
using System.Windows.Markup;
using RENDALOR.UI.Attributes;

using RENDALOR.UI.WPF.Controls.PropertyGrid;

namespace RENDALOR.UI.WPF.Views.Editors.Primitives
{
    [PropertyEditor( typeof( IPAddress ) )]
    public partial class V_IPAddress: PropertyEditor
    {
        public V_IPAddress()
        {
            this.InitializeComponent();
        }
    }
}
