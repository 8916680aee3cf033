/*
 * User control tagged as the editor for String values; it has no code beyond loading
 * V_StringEditor.xaml.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using RENDALOR.UI.Attributes;

namespace RENDALOR.UI.WPF.Views.Editors.Primitives
{
    /// <summary>
    /// Interaction logic for V_StringEditor.xaml
    /// </summary>
    [Editor(typeof(String))]
    public partial class V_StringEditor : UserControl
    {
        public V_StringEditor() : base()
        {
            // Loads the markup.
            InitializeComponent();
        }
    }
}
