/*
 * Exposes the panel's protected BringIndexIntoView so callers can scroll a virtualized item index
 * into view.
 */
using System.Windows.Controls;

namespace RENDALOR.UI.WPF.Controls
{
    public class ExtendedVirtualizingStackPanel : VirtualizingStackPanel
    {
        public void BringIntoView(int index)
        {
            BringIndexIntoView(index);
        }
    }
}
