/*
 * Property editor for values of type IChoice: the class derives from PropertyEditor and only loads
 * its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

using RENDALOR.UI.WPF.Controls.PropertyGrid;
using RENDALOR.UI.Interactivity;
using RENDALOR.UI.Attributes;

using Prism.Events;

namespace RENDALOR.UI.WPF.Views.Editors.Collections
{
    /// <summary>
    /// Interaction logic for V_Choice.xaml
    /// </summary>
    [PropertyEditor(typeof(IChoice))]
    public partial class V_Choice : PropertyEditor
    {
        /// <summary>
        /// Expression-bodied constructor that just loads the markup.
        /// </summary>
        public V_Choice() => InitializeComponent();
    }
}
