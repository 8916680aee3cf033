/*
 * Code-behind for a WPF view that hands each newly selected list item to ScrollToCenterOfView on
 * the list that raised the event.
 */
using System.Windows.Controls;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.WPF.Controls;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Documentation.ComponentBrowser
{
    [ Navigation("ComponentBrowser") ]
    public partial class V_ComponentBrowser : UserControl
    {
        public V_ComponentBrowser()
        {
            InitializeComponent();
        }

        private void Components_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The direct cast throws if this handler is attached to anything other than a ListBox.
            ListBox listBox = (ListBox) sender;
            // SelectedItem is null when the selection is cleared, and it is passed on unchanged.
            listBox.ScrollToCenterOfView(listBox.SelectedItem);
        }
    }
}
