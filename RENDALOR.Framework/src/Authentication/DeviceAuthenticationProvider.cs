/*
 * Registers a device-authentication request, shows the returned key, tries to open the
 * confirmation page in a browser, then polls until the device is approved. Duration, ProductIds,
 * KeyFilter and ClientId shape the registration request. Polling repeats every 200 ms until an OK
 * response returns the user, the caller's token is cancelled (OperationCanceledException), or
 * three minutes pass (TimeoutException). No credentials are held, so clearing does nothing.
 */
using RENDALOR.Helpers;
using RENDALOR.Web;
using RENDALOR.Web.User;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Authentication
{
    public class DeviceAuthenticationProvider : AuthenticationProviderBase
    {
        private static string URLRoot { get; } = "https://user.devices.example/DeviceAuth/";
        public TimeSpan Duration { get; protected set; } = TimeSpan.Zero;
        /// <summary>
        /// Being a set, duplicate product ids collapse, and the set is copied to an array for each
        /// request.
        /// </summary>
        public HashSet<string> ProductIds { get; } = new HashSet<string>();
        public string KeyFilter { get; set; } = null;

        protected override async Task<User> AuthenticateAsync(CancellationToken cancel = new CancellationToken())
        {
            var data = new VM_CheckOut
            {
                Duration = this.Duration,
                ProductIds = this.ProductIds.ToArray(),
                KeyFilter = this.KeyFilter,
                Client = this.ClientId
            };
            var serverResp = await API.Post<string>("DeviceAuth/Register", data, cancel).ConfigureAwait(false);

            // The server returns the key as a quoted string, so Trim('"') strips the quotes:
            // "\"ABC\"" becomes ABC.
            string key = serverResp.Payload.Trim('"');

            Console.WriteLine("Authentication Key: " + key);
            Console.WriteLine("If your browser doesn't open automatically, please go to user.devices.example/DeviceAuth and enter your key to authenticate this device.");
            // A failure to open the browser is ignored because the key and page address have
            // already been printed.
            try
            {
                StringHelpers.OpenInBrowser(URLRoot + key);
            }
            catch (Exception)
            {
                // Do nothing
            }

            var url = "DeviceAuth/Get/" + key;
            // This source is linked to the caller's token, so polling stops after three minutes or
            // when cancel is requested.
            var source = CancellationTokenSource.CreateLinkedTokenSource(cancel);
            source.CancelAfter(TimeSpan.FromMinutes(3));
            while (!source.IsCancellationRequested)
            {
                var userResp = await API.Get<User>(url, source.Token).ConfigureAwait(false);
                ServerResponse = userResp;
                // Any status other than OK counts as not yet approved, and polling continues.
                if (userResp.Status == HttpStatusCode.OK)
                {
                    return userResp.Payload;
                }
                // The delay is not given the token, so cancellation is noticed at the next loop
                // check or inside API.Get.
                await Task.Delay(200).ConfigureAwait(false);
            }
            // This tells caller cancellation apart from the three-minute limit, which falls
            // through to the TimeoutException.
            cancel.ThrowIfCancellationRequested();
            throw new TimeoutException("Authentication was not successful due to timeout.");
        }

        protected override void ClearCredentials()
        {
        }
    }
}
