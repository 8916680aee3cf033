/*
 * Helpers for checking network reachability and picking a local IPv4 address. The string overload
 * of TryPingAsync falls back to a default host when none is given and optionally checks that a
 * network interface is up. It then sends an ICMP ping when the host parses as an IP address, or an
 * HTTP GET otherwise. Failures are reported as false rather than thrown.
 */
using RENDALOR.Web.Content;
using RENDALOR.Catalogs.Extensions;
using System;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace RENDALOR.Helpers
{
    public static class NetworkHelpers
    {
        public static bool IsHttp(this Uri uri)
        {
            return IsHttp(uri.OriginalString);
        }

        public static bool IsHttp(this string uri)
        {
            return NuGetUrlBuilder.IsHttpUrl(uri);
        }

        /// <summary>
        /// Scans the local host's DNS address list in order and returns the first IPv4 address, or
        /// the first one whose text matches guide when guide is non-empty; returns null when
        /// nothing qualifies.
        /// </summary>
        public static IPAddress GetCurrentIPV4(string guide = "")
        {
            var addrList = Dns.GetHostEntry(Dns.GetHostName()).AddressList;

            for (int i = 0; i < addrList.Length; i++)
            {
                var addr = addrList[i];
                // IPv6 addresses are skipped, so a host with only IPv6 addresses yields null.
                if (addr.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    if (string.IsNullOrEmpty(guide) || addr.ToString().Matches(guide, true))
                    {
                        return addr;
                    }
                }
            }

            return null;
        }

        public static async Task<bool> TryPingAsync(string host = null, int timeOut = 10000, bool bypassPreliminaryNetworkCheck = false)
        {
            try
            {
                // A null or empty host falls back to ExtensionRepository.ClientRepositoryLocation.
                if (string.IsNullOrEmpty(host))
                {
                    host = ExtensionRepository.ClientRepositoryLocation;
                }

                if(!bypassPreliminaryNetworkCheck)
                {
                    if (!NetworkInterface.GetIsNetworkAvailable())
                    {
                        return false;
                    }
                }

                // Hosts that are not IP literals, such as "example.org" or a full URL, are checked
                // over HTTP, and timeOut is not passed on to that path.
                if (!IPAddress.TryParse(host, out IPAddress address))
                {
                    return await TryPingURLAsync(host).ConfigureAwait(false);
                }

                // The bypass is set because this method has already run the availability check, or
                // the caller asked to skip it.
                return await TryPingAsync(address, timeOut, bypassPreliminaryNetworkCheck: true).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static async Task<bool> TryPingAsync(IPAddress ip, int timeOut = 10000, bool bypassPreliminaryNetworkCheck = false)
        {
            try
            {
                if (!bypassPreliminaryNetworkCheck)
                {
                    if (!NetworkInterface.GetIsNetworkAvailable())
                    {
                        return false;
                    }
                }

                // Only IPStatus.Success counts; a timed-out or unreachable reply yields false.
                return (await new Ping().SendPingAsync(ip, timeOut).ConfigureAwait(false)).Status == IPStatus.Success;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static async Task<bool> TryPingURLAsync(string url)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                using (var response = await client.GetAsync(url).ConfigureAwait(false))
                {
                    // GetAsync does not throw on error status codes, so any response with a
                    // non-empty body, even an error page, counts as reachable.
                    return !string.IsNullOrEmpty(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
