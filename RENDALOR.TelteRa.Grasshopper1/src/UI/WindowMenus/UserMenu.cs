/*
 * A WinForms menu entry whose dropdown mirrors the current sign-in state: signed out it offers
 * only a connect item, signed in it shows the user name plus account, license checkout/release and
 * disconnect items. Rebuild clears and refills the dropdown each time it is called. It runs on
 * construction and again whenever the user-changed event fires or a login/logout toggle changes
 * the state. On a user change the parent menu is also rebuilt, and the open Grasshopper document's
 * components drop their cached license results before a new solution is scheduled.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Grasshopper.Kernel;
using RENDALOR.Authentication;
using RENDALOR.TelteRa.Grasshopper1.Components;
using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.TelteRa.Grasshopper1.Resources.MenuIcons;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.TelteRa.RhinoCommon5.Display;
using RENDALOR.UI.Display;
using RENDALOR.UI.WPF.Runtime;
using User = RENDALOR.Web.User;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WindowMenus
{
    internal class UserMenu : MenuItem
    {
        public UserMenu(Menu menu) : base(Captions.MainMenu_User, Captions.MainMenu_UserTooltip, (Image) MenuIcons.UserSettings)
        {
            Menu = menu;

            Rebuild();

            // Removing before adding keeps this instance subscribed at most once, so one change
            // never triggers duplicate rebuilds.
            User.User.OnUserChanged -= OnUserChanged;
            User.User.OnUserChanged += OnUserChanged;
        }

        private Menu Menu {get;}

        internal void Rebuild()
        {
            // Clearing first lets Rebuild be called repeatedly without stacking duplicate entries.
            this.DropDownItems.Clear();

            // A null current user means signed out, so the menu title is shown bold in the error
            // color as a visual prompt to connect.
            if (User.User.Current == null)
            {
                ForeColor = DisplaySettings.Current.ErrorColor;
                Font = new Font(Menu.Font, FontStyle.Bold);

                var connect = new MenuItem
                    (Captions.MainMenu_Connect, Captions.MainMenu_ConnectTooltip, (Image) MenuIcons.Connect,
                     async () => await LogInOutAsync());
                this.DropDownItems.Add(connect);
            }
            else
            {
                ForeColor = Color.Black;
                Font = new Font(Menu.Font, FontStyle.Regular);

                // The label is sized in logical pixels scaled by DPI, for example a scale of 1.5
                // gives 300 × 1.5 = 450 wide and 25 × 1.5 = 37.5, rounded to 38, high.
                var scale = RhinoDisplaySettings.DpiScaling;
                // A null user name falls back to an empty label rather than failing.
                var userName = new ToolStripLabel(User.User.Current.UserName ?? "")
                               {
                                   AutoSize = false,
                                   Width = (int) Math.Round(300f * scale),
                                   Height = (int) Math.Round(25f * scale),
                                   TextAlign = ContentAlignment.MiddleLeft,
                                   Font = new Font(Font, FontStyle.Underline)
                               };

                var account = new MenuItem
                              (Captions.MainMenu_User_Account, Captions.MainMenu_User_AccountTooltip, (Image) MenuIcons.Profile,
                               LicensingHelpers.BrowseToUserAccount);

                var checkout = new MenuItem
                               (Captions.MainMenu_User_CheckOut, Captions.MainMenu_User_CheckOutTooltip, (Image) MenuIcons.CheckOut,
                                LicensingHelpers.CheckoutLicenses);

                var release = new MenuItem
                              (Captions.MainMenu_User_Release, Captions.MainMenu_User_ReleaseTooltip, (Image) MenuIcons.Release,
                               LicensingHelpers.ReleaseLicenses);

                // Connect and disconnect both call the same toggle, and the outcome depends on the
                // login state before and after authentication.
                var disconnect = new MenuItem
                                 (Captions.MainMenu_Disconnect, Captions.MainMenu_DisconnectTooltip, (Image) MenuIcons.Disconnect,
                                  async () => await LogInOutAsync());

                this.DropDownItems.Add(userName);
                this.DropDownItems.Add(account);
                this.DropDownItems.Add(new ToolStripSeparator());
                this.DropDownItems.Add(checkout);
                this.DropDownItems.Add(release);
                this.DropDownItems.Add(new ToolStripSeparator());
                this.DropDownItems.Add(disconnect);
            }
            // Forces a repaint so the new title color and font show immediately.
            Invalidate();
        }

        private void OnUserChanged(object sender, EventArgs e)
        {
            // The rebuild touches WinForms controls and the Grasshopper document, so it is
            // marshalled onto the main thread.
            UIClient.RunOnMainThread(() =>
                                     {
                                         Rebuild();
                                         Menu.Rebuild();

                                         var document = GrasshopperSession.Current?.Document;
                                         // Work is done only for a real, non-placeholder session
                                         // whose document is neither unloaded nor closing.
                                         if (GrasshopperSession.Current?.IsPlaceholder == false &&
                                             document != null &&
                                             document.Context != GH_DocumentContext.Unloaded &&
                                             document.Context != GH_DocumentContext.Close
                                            )
                                         {
                                             // Cached license results belong to the previous user,
                                             // so every component deriving from GHC_Base is
                                             // cleared and re-checks under the new one.
                                             foreach (var component in document.Objects.OfType<GHC_Base>())
                                             {
                                                 component?.ClearLicenseCache();
                                             }

                                             // Schedules a re-solve after a 1 ms delay so
                                             // components recompute with the new license state.
                                             document.ScheduleSolution(1);
                                         }
                                     }, null, false, priority: System.Windows.Threading.DispatcherPriority.Normal);
        }

        private async Task LogInOutAsync()
        {
            var wasLoggedIn = User.User.Current != null;

            await LicensingHelpers.AuthenticateAsync();

            var loggedIn = User.User.Current != null;

            // Nothing happens unless authentication actually flipped the state, so a cancelled or
            // failed attempt leaves the menus untouched.
            if (wasLoggedIn != loggedIn)
            {
                // Going from signed in to signed out also runs the provider's logout and shows its
                // returned message as a notification.
                if (User.User.Current == null)
                {
                    var message = await Licenser.Instance.AuthenticationProvider.LogOutAsync(true);

                    UIClient.Notify(new RENDALOR.UI.WPF.Interactivity.Notifications.UserNotification
                                    ("Logged Out", message));
                }

                UIClient.RunOnMainThread(() =>
                                         {
                                             Rebuild();
                                             Menu.Rebuild();
                                         }, null, false, priority: System.Windows.Threading.DispatcherPriority.Normal);
            }
        }
    }
}
