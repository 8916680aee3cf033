/*
 * Base menu item: the title passes through the Start string convention, a blank 24x24 bitmap
 * replaces a missing icon, and the optional action runs on each click.
 */
using System.Drawing;
using System.Windows.Forms;
using RENDALOR.Helpers;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WindowMenus
{
    public partial class MenuItem : ToolStripMenuItem
    {
        public MenuItem(string title, string description, Image icon = null, System.Action onClick = null)
          : base(StringHelpers.ApplyStringConvention(title, StringConvention.Start), icon ?? new Bitmap(24, 24))
        {
            ToolTipText = description;
            if (onClick != null) Click += (sender, e) => onClick();
        }
    }
}
