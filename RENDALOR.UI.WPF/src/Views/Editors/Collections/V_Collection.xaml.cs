/*
 * Property editor registered for IList values through the PropertyEditor attribute; the class
 * derives from PropertyEditor and its constructor only loads V_Collection.xaml.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;


using RENDALOR.UI.WPF.Controls.PropertyGrid;
using RENDALOR.UI.Attributes;
using NuGet.Versioning;

using Prism.Events;
using System.Runtime.CompilerServices;

using GongSolutions.Wpf.DragDrop;
using Microsoft.Win32;


namespace RENDALOR.UI.WPF.Views.Editors.Collections
{
    /// <summary>
    /// Interaction logic for V_Collection.xaml
    /// </summary>
    [PropertyEditor(typeof(IList))]
    public partial class V_Collection : PropertyEditor
    {
        /// <summary>
        /// No other setup happens here, so any behaviour comes from the markup or the base class.
        /// </summary>
        public V_Collection() => InitializeComponent();
    }
}
