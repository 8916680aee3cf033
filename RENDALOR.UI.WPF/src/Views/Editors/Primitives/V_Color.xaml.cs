/*
 * Declares a WPF view marked as the PropertyEditor for System.Drawing.Color; its constructor loads
 * the layout declared in the paired XAML.
 */
using System.Windows;
using Primitives = System.ComponentModel;
using System.Drawing;
using RENDALOR.UI.Attributes;

using RENDALOR.UI.WPF.Controls.PropertyGrid;

namespace RENDALOR.UI.WPF.Views.Editors.Primitives
{
    [PropertyEditor( typeof( Color ) )]
    public partial class V_Color: PropertyEditor
    {
        public V_Color()
        {
            this.InitializeComponent();
        }
    }
}
