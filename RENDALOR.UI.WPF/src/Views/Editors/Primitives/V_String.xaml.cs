/*
 * Property editor for String values, deriving from PropertyEditor; its constructor only loads
 * V_String.xaml.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using RENDALOR.UI.WPF.Controls.PropertyGrid;
using RENDALOR.UI.Attributes;

using Prism.Events;

namespace RENDALOR.UI.WPF.Views.Editors.Primitives
{
    /// <summary>
    /// Interaction logic for V_String.xaml
    /// </summary>
    [PropertyEditor(typeof(String))]
    public partial class V_String : PropertyEditor
    {
        /// <summary>
        /// Expression-bodied form of a constructor that loads the markup.
        /// </summary>
        public V_String() => InitializeComponent();
    }
}
