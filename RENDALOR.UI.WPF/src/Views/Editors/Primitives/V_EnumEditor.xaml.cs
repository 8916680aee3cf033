/*
 * Declares a WPF view marked with the Editor attribute for System.Enum; its layout comes from the
 * paired XAML.
 */
using Prism.Logging;

using RENDALOR.UI.Attributes;

namespace RENDALOR.UI.WPF.Views.Editors.Primitives
{
    [Editor( typeof( System.Enum ) )]
    public partial class V_EnumEditor
    {
        public V_EnumEditor()
        {
            this.InitializeComponent();
        }
    }
}
