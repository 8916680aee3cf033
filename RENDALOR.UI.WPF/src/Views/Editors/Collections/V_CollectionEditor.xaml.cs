/*
 * User control tagged as the editor for IList values and with the View.CollectionEditor name; the
 * EditorAttribute alias picks the project's attribute over the System.ComponentModel one of the
 * same name.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using RENDALOR.UI.Interactivity;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.WPF.Views.Editors.Primitives;
using RENDALOR.UI.Composition;
using EditorAttribute = RENDALOR.UI.Attributes.EditorAttribute;

namespace RENDALOR.UI.WPF.Views.Editors.Collections
{
    /// <summary>
    /// Interaction logic for V_CollectionEditor.xaml
    /// </summary>
    [Editor(typeof(IList))]
    [Navigation(nameof(View.CollectionEditor))]
    public partial class V_CollectionEditor : UserControl
    {
        public V_CollectionEditor() : base()
        {
            // Loads the markup.
            InitializeComponent();
        }
    }
}
