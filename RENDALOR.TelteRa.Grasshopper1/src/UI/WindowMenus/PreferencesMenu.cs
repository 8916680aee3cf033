/*
 * Menu item whose title and tooltip come from the caption resources and whose click runs
 * ShowPreferences.
 */
using RENDALOR.TelteRa.Grasshopper1.Resources;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WindowMenus
{
    public class PreferencesMenu : MenuItem
    {
        public PreferencesMenu()
          : base(Captions.MainMenu_Preferences, Captions.MainMenu_PreferencesTooltip,
            onClick: ShowPreferences) { }

        private static void ShowPreferences()
        {
        }
    }
}
