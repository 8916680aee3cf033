/*
 * Backs a license checkout dialog: the user picks a number of days, and the checkout command asks
 * the licenser to check out all of the current user's licenses for that long. Checkout first
 * confirms that a user is present, then keeps IsCheckoutInProgress true while CheckoutAsync runs.
 * CheckoutAsync rejects an empty license list, sends one request naming every license, and then
 * either shows the server's message or closes the shell.
 */
using RENDALOR.Authentication;
using RENDALOR.UI.Shells;
using RENDALOR.UI.WPF.Interactivity.Confirmations;
using RENDALOR.Web;
using RENDALOR.Web.User;

using Prism.Commands;

using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace RENDALOR.UI.WPF.ViewModels.Licensing
{
    public class VM_LicenseCheckout : UserConfirmation
    {
        public int NumDays
        {
            get => numDays;
            set
            {
                if (numDays == value) return;
                numDays = value;
                this.OnPropertyChanged(nameof(NumDays));
            }
        }
        /// <summary>
        /// Starts at one, so an unchanged value requests a one-day duration; for example, 3 becomes
        /// TimeSpan.FromDays(3), which is 72 hours.
        /// </summary>
        private int numDays = 1;

        public string ErrorMessage
        {
            get => errorMessage;
            private set
            {
                if (string.Equals(errorMessage, value, StringComparison.Ordinal)) return;
                errorMessage = value;
                // HasErrorMessage is derived from this field, so it is notified here as well; the
                // ordinal check skips both notifications when the same text is set again.
                OnPropertyChanged(nameof(HasErrorMessage));
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }
        private string errorMessage;

        public bool HasErrorMessage => string.IsNullOrEmpty(ErrorMessage) == false;

        public bool IsCheckoutInProgress
        {
            get => isChecoutInProgress;
            private set
            {
                if (isChecoutInProgress == value) return;
                isChecoutInProgress = value;
                OnPropertyChanged(nameof(IsCheckoutInProgress));
            }
        }
        private bool isChecoutInProgress;

        public DelegateCommand<Slider> ValidateCommand => new(Validate);
        private void Validate(Slider slider) => slider.Focus();

        public DelegateCommand<IShell> CheckoutCommand => new(Checkout);

        private async void Checkout(IShell shell)
        {
            if (RENDALOR.Web.User.User.Current == null)
            {
                // This check runs before the progress flag is set, so a missing user never toggles
                // IsCheckoutInProgress.
                ErrorMessage = "We can't seem to see who you are. Please ensure you are logged in.";
                return;
            }

            try
            {
                IsCheckoutInProgress = true;
                await CheckoutAsync(shell).ConfigureAwait(false);
            }
            finally
            {
                // Runs whether the request returns or throws, so the flag does not stay true after
                // a failure.
                IsCheckoutInProgress = false;
            }
        }

        private async Task CheckoutAsync(IShell shell)
        {
            // Make this confirmable dialog not stay on top.
            shell.MimicParentState = false;

            // MimicParentState is already off by this point, and no request is sent for a null or
            // empty license list.
            if (RENDALOR.Web.User.User.Current?.Licenses == null || RENDALOR.Web.User.User.Current?.Licenses.Count == 0)
            {
                ErrorMessage = "No licenses to check out.";
                return;
            }

            ServerResponse<VM_Message> result = await Licenser.Instance
                .CheckOutLicenseAsync(new VM_CheckOut
                {
                    Duration = TimeSpan.FromDays(NumDays),
                    ProductIds = RENDALOR.Web.User.User.Current.Licenses.Select(l => l.NormalizedProductName).ToArray()
                })
                .ConfigureAwait(false);

            if (result.Status != HttpStatusCode.OK)
            {
                // A missing payload sets a null message, which makes HasErrorMessage false.
                ErrorMessage = result.Payload?.Message;
                return;
            }

            // Reached only on an OK status, so every other path leaves the dialog open.
            shell.Close();
        }
    }
}
