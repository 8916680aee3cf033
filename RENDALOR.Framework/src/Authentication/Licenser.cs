using RENDALOR.Helpers;
using RENDALOR.Web;
using RENDALOR.Web.User;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Authentication
{
    /// <summary>
    /// Keeps the licences of the signed-in user and answers whether a product is licensed. The
    /// licences come from the sign-in server only, inside the user's access token, and count only
    /// while the token validates and the licence has not expired.
    /// </summary>
    public class Licenser
    {
        /// <summary>
        /// How long a licence check stands before it is asked of the server again.
        /// </summary>
        public static readonly TimeSpan DefaultRefreshDuration = TimeSpan.FromMinutes(15);

        private Timer _refreshTimer;

        private Licenser() { }

        public static Licenser Instance { get; } = new Licenser();

        public IAuthenticationProvider AuthenticationProvider { get; set; }

        public List<License> Licenses { get; set; } = new List<License>();

        public TimeSpan RefreshDuration { get; set; } = DefaultRefreshDuration;

        /// <summary>
        /// Whether the user holds a valid licence for the product; timeLeft is the time until it
        /// expires, zero without one.
        /// </summary>
        public bool EnsureLicense(string product, out TimeSpan timeLeft)
        {
            var license = Licenses?.FirstOrDefault(l => string.Equals(l.NormalizedProductName, product, StringComparison.OrdinalIgnoreCase)
                                                        && l.State != LicenseState.Locked && l.IsValid());
            timeLeft = license?.ExpiryUTC != null ? license.ExpiryUTC.Value - DateTime.UtcNow : TimeSpan.Zero;
            return license != null;
        }

        /// <summary>
        /// Asks the server for a fresh access token naming the products, and takes the licences
        /// from it.
        /// </summary>
        public async Task RefreshLicensesAsync(params string[] products)
        {
            if (AuthenticationProvider != null && User.Current != null)
                await AuthenticationProvider.RefreshTokenAsync(new HashSet<string>(products ?? new string[0]), CancellationToken.None).ConfigureAwait(false);

            Licenses = TokenValidator.DecodeLicenses(User.Current?.access_token) ?? new List<License>();
        }

        public async Task<ServerResponse<VM_Message>> CheckOutLicenseAsync(VM_CheckOut checkOut)
            => await API.Post<VM_Message>("License/CheckOut", checkOut, CancellationToken.None).ConfigureAwait(false);

        /// <summary>
        /// Hands the user's licences back to the server, so other machines may use them.
        /// </summary>
        public async Task ReleaseAllLicensesAsync()
        {
            var keys = Licenses?.Where(l => l.State == LicenseState.Active || l.State == LicenseState.CheckedOut).Select(l => l.Key).ToArray();
            if (User.Current != null && keys?.Length > 0)
                await API.Post<VM_Message>("License/CheckIn", new VM_CheckIn { Keys = keys, Client = HostHelpers.GetFullHostIdentifier }, CancellationToken.None).ConfigureAwait(false);
            ClearLicenseCache(false);
        }

        /// <summary>
        /// Forgets the licences; with restartRefresh a running periodic refresh starts its period
        /// again.
        /// </summary>
        public void ClearLicenseCache(bool restartRefresh)
        {
            Licenses = new List<License>();
            if (restartRefresh)
                _refreshTimer?.Change(RefreshDuration, RefreshDuration);
        }

        /// <summary>
        /// Starts refreshing the held licences from the server once every RefreshDuration.
        /// </summary>
        public void EnsureRunning()
        {
            if (_refreshTimer != null)
                return;
            _refreshTimer = new Timer(async _ =>
            {
                try { await RefreshLicensesAsync(Licenses?.Select(l => l.NormalizedProductName).ToArray()).ConfigureAwait(false); }
                catch (Exception) { }
            }, null, RefreshDuration, RefreshDuration);
        }
    }
}
