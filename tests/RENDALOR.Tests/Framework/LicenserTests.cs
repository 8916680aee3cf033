using System;
using System.Threading.Tasks;
using RENDALOR.Authentication;
using RENDALOR.Stubs.LicenseServer;
using Xunit;

namespace RENDALOR.Tests.Framework {
    [Collection("Core session")]
    public class LicenserTests {
        [Fact]
        public async Task LicenceIsRefusedBySignInServer() {
            using (var server = new LicenseServer()) {
                // The web API reads its server address from this setting when first used.
                Environment.SetEnvironmentVariable("RENDALOR_SERVER_URL", server.Address.ToString());
                var provider = new CredentialAuthenticationProvider();
                provider.SetCredentials("ann@example.org", "secret");
                Licenser.Instance.AuthenticationProvider = provider;

                await provider.EnsureAuthenticatedAsync();
                Assert.IsType<RENDALOR.Alerts.LicenseInvalidAlert>(Assert.Single(provider.Alerts));
                await Licenser.Instance.RefreshLicensesAsync("RENDALOR.Core");

                Assert.False(Licenser.Instance.EnsureLicense("RENDALOR.Core", out var timeLeft));
                Assert.Equal(TimeSpan.Zero, timeLeft);
                Assert.Contains("POST /api/token", server.Refused);
            }
        }
    }
}
