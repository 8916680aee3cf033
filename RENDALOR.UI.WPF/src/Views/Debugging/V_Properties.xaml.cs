/*
 * Code-behind for the V_Properties.xaml user control; it holds no logic beyond loading its markup.
 */
using System.Windows;
using System.Windows.Controls;

using RENDALOR.UI;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.Interactivity;
using RENDALOR.UI.Composition;

namespace RENDALOR.UI.WPF.Views.Debugging
{
    /// <summary>
    /// Interaction logic for V_Properties.xaml
    /// </summary>
    [Navigation(nameof(View.PropertiesDebugging))]
    public partial class V_Properties : UserControl
    {
        /// <summary>
        /// Calling base() explicitly matches the implicit UserControl constructor call, so it
        /// changes nothing.
        /// </summary>
        public V_Properties() : base()
        {
            InitializeComponent();
        }
    }
}
