using RENDALOR.Alerts;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Authentication
{
    #region Interfaces
    /// <summary>
    /// Contract for sign-in sessions; failures are reported through the Alerts list, not
    /// exceptions.
    /// </summary>
    public interface IAuthenticationProvider
    {
        /// <summary>
        /// Alerts raised during authentication
        /// </summary>
        List<Alert> Alerts { get; }

        /// <summary>
        /// Attempts to load cached credentials
        /// </summary>
        /// <param name="authenticateOnFailure">indicates whether server login should proceed, if cache load fails</param>
        Task<bool> TryLoadCachedCredentialsAsync(bool authenticateOnFailure);
        /// <summary>
        /// Ensures a valid authenticated session by performing a server login, if required
        /// </summary>
        Task<bool> EnsureAuthenticatedAsync();
        /// <summary>
        /// Logs out of active session and destroys all credentials stored in memory.
        /// </summary>
        Task<string> LogOutAsync(bool releaseLicenses);
        /// <summary>
        /// Refresses online token, if the server indicates an update is available
        /// </summary>
        Task RefreshTokenAsync(HashSet<string> productIds, CancellationToken cancel);
    }
    #endregion
}
