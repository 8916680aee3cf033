/*
 * User control tagged as the editor for ISelection values and with the View.SelectionEditor name;
 * the EditorAttribute alias resolves the clash with System.ComponentModel.EditorAttribute.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

using RENDALOR.UI.Attributes;
using RENDALOR.UI.Interactivity.Selections;
using RENDALOR.UI.WPF.Views.Editors.Primitives;
using RENDALOR.UI.Composition;
using EditorAttribute = RENDALOR.UI.Attributes.EditorAttribute;

namespace RENDALOR.UI.WPF.Views.Editors.Collections
{
    /// <summary>
    /// Interaction logic for V_SelectionEditor.xaml
    /// </summary>
    [Editor(typeof(ISelection))]
    [Navigation(nameof(View.SelectionEditor))]
    public partial class V_SelectionEditor : UserControl
    {
        public V_SelectionEditor() : base()
        {
            // Builds the XAML-declared elements.
            InitializeComponent();
        }
    }
}
