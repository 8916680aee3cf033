/*
 * Keeps a gray Frontend drop-down in step with the client's frontend collection. Rebuild clears
 * the items and adds one per registered frontend, and clicking an item activates that frontend.
 * The constructor subscribes Rebuild to CollectionChanged, so any change to the collection
 * rebuilds the whole list.
 */
using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Frontends;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WindowMenus
{
    internal class FrontendMenu : MenuItem
    {
        public FrontendMenu()
            : base(Captions.MainMenu_Frontend, Captions.MainMenu_FrontendTooltip)
        {
            ForeColor = System.Drawing.Color.Gray;
            Rebuild();
            GrasshopperClient.Instance.Frontends.Frontends.CollectionChanged += (s, e) => Rebuild();
        }


        public void Rebuild()
        {
            // Clearing first prevents duplicates, since each rebuild re-adds every frontend from
            // scratch.
            DropDownItems.Clear();
            foreach (var frontend in GrasshopperClient.Instance.Frontends.Frontends)
            {
                var menuItem = new MenuItem(
                    frontend.FrontendTitle,
                    $"Sets the {frontend.FrontendTitle} as the active frontend",
                    null,
                    () => GrasshopperClient.Instance.Frontends.Activate(frontend, false, true));
                DropDownItems.Add(menuItem);
            }
        }
    }
}
