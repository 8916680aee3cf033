/*
 * Turns a license into two display strings: a name from the product name and the first five key
 * characters, and a status chosen from how far the UTC expiry lies from now. A null license leaves
 * both Name and Status null, and a license without an expiry leaves Status null.
 */
using RENDALOR.Web.User;
using System;
using System.Globalization;
using System.Threading;

namespace RENDALOR.UI.WPF.ViewModels.Licensing
{
    public class VM_License
    {
        public VM_License(ILicense license)
        {
            License = license;
            if (License is null)
                return;

            // Substring throws if the key is shorter than five characters.
            this.Name = $"{License.NormalizedProductName} - {License.Key.Substring(0, 5)}...";
            if (license.ExpiryUTC is DateTime)
            {
                // The thread's culture is replaced for the whole thread, not just this
                // constructor, so the date strings below use the UI culture.
                Thread.CurrentThread.CurrentCulture = CultureInfo.CurrentUICulture;
                DateTime time = license.ExpiryUTC.Value;
                TimeSpan? remaining;
                if (DateTime.UtcNow is DateTime utc && license.ExpiryUTC is DateTime exp)
                    remaining = exp - utc;
                else 
                    remaining = null;

                // The branches are checked in order: past expiry, under seven days left, checked
                // out, then active. For example, 3 days and 12 hours left gives "... i.e. 3 and a
                // bit days".
                if (remaining < new TimeSpan())
                {
                    this.Status = "Expired (" + time.ToShortDateString() + ")";
                }
                else if (remaining < TimeSpan.FromDays(7))
                {
                    this.Status = $"Expires soon - {time.ToLocalTime():f} i.e. {remaining.Value.Days} and a bit days";
                }
                else if (License.State == LicenseState.CheckedOut)
                {
                    this.Status = "Checked out until " + (license.TimeDueBack.Value).ToShortDateString();
                }
                else
                {
                    this.Status = "Active until " + time.ToShortDateString();
                }
            }
        }

        private ILicense License { get; }

        public string Name { get; }

        public string Status { get; }
    }
}
