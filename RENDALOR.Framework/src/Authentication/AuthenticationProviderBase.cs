/*
 * Manages the signed-in user's session. It loads a cached user and license from disk, checks the
 * access token, refreshes or re-authenticates when needed, and writes the user back to a per-user
 * license file. TryLoadCachedCredentialsAsync is the entry point at startup and falls back to
 * EnsureAuthenticatedAsync, which calls the subclass's AuthenticateAsync. The shared state is
 * User.User.Current, ServerResponse and Alerts, and the cache file path is derived from the
 * current user's name. Every change to the current user goes through UpdateCurrentUser, which also
 * saves the cache.
 */
using RENDALOR.Alerts;
using RENDALOR.Web;
using RENDALOR.Web.User;
using RENDALOR.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Helpers;
using Newtonsoft.Json.Linq;
using User = RENDALOR.Web.User;

namespace RENDALOR.Authentication
{
    /// <summary>
    /// Subclasses supply the actual sign-in in AuthenticateAsync and the removal of temporary
    /// credentials in ClearCredentials. This base class handles validation, token refresh, caching
    /// and logout.
    /// </summary>
    public abstract class AuthenticationProviderBase : IAuthenticationProvider
    {
        #region Properties

        /// <summary>
        /// Cleared at the start of each EnsureAuthenticatedAsync call, so it only holds the alerts
        /// from the latest authentication attempt.
        /// </summary>
        public List<Alert> Alerts { get; } = new List<Alert>();

        /// <summary>
        /// Determines if cached user licenses should also have their tokens refreshed
        /// </summary>
        public virtual bool RefreshCachedLicenses
        {
            // When true, TryLoadCachedCredentialsAsync publishes the cached licenses to Licenser.
            // It also forces a refresh when any license is close to expiry.
            get { return false; }
        }

        /// <summary>
        /// Reset to null by EnsureAuthenticatedAsync and set by RefreshTokenAsync or by subclasses.
        /// A null value after authentication is read as "no server contact".
        /// </summary>
        public IServerResponse ServerResponse { get; protected set; }
        
        /// <summary>
        /// Null whenever no user is current, so the cache file cannot be located after the current
        /// user is cleared.
        /// </summary>
        internal string UserCachePath => GetDefaultUserCachePath(User.User.Current);

        /// <summary>
        /// Passed to token validation and sent as client_id on refresh. When null, the refresh uses
        /// the host identifier instead.
        /// </summary>
        protected string ClientId { get; set; }

        #endregion

        #region Abstract methods

        /// <summary>
        /// Refreshes the authentication token asynchronously (if necessary) and returns the authenticated user
        /// </summary>
        protected abstract Task<User.User> AuthenticateAsync(CancellationToken cancel);
        
        /// <summary>
        /// Clears any user-cached credentials
        /// </summary>
        protected abstract void ClearCredentials();

        #endregion
        
        #region Public methods


        /// <summary>
        /// Returns true when a user is current at the end. With authenticateOnFailure false, a
        /// missing or invalid cache simply yields false and triggers no sign-in.
        /// </summary>
        public async Task<Boolean> TryLoadCachedCredentialsAsync(Boolean authenticateOnFailure)
        {
            // UpdateCurrentUser ignores a null result, so an existing current user is kept when no
            // cache file is found.
            UpdateCurrentUser(TryLoadCachedCredentials());

            var authenticated = User.User.Current != null;

            if(User.User.Current != null)
            {
                // ValidityResponse is converted to Boolean through its explicit cast. The out
                // flags say whether the token looks tampered with and whether it should be
                // refreshed.
                var valid = (Boolean)ValidateCurrentAccess(out var tampered,
                                                           out var refresh);

                var licenses = TokenValidator.DecodeLicenses(User.User.Current?.access_token);

                if(RefreshCachedLicenses)
                {
                    Licenser.Instance.Licenses = licenses;

                    // A null license list counts as no reason to refresh. Otherwise, one license
                    // whose remaining checkout time is below DefaultRefreshDuration is enough to
                    // force a refresh.
                    refresh = refresh || (licenses?.Any(l => l.CheckoutTimeRemaining < Licenser.DefaultRefreshDuration) ?? false);
                }

                // A tampered token logs the user out, which releases licenses and deletes the
                // cache file rather than attempting a refresh.
                if(tampered)
                {
                    await LogOutAsync(true).ConfigureAwait(false);
                }
                else if(refresh)
                {
                    // make sure the user's access token is up to date
                    await RefreshTokenAsync(RefreshCachedLicenses && licenses != null
                                                ? licenses.Select(l => l.NormalizedProductName).ToHashSet()
                                                : null,
                                            CancellationToken.None)
                        .ConfigureAwait(false);

                    // Re-validated after the refresh. If the refresh failed, the old token is
                    // still in place, because a null payload does not replace the user.
                    valid = (Boolean)ValidateCurrentAccess();

                    if(!valid)
                    {
                        await LogOutAsync(true).ConfigureAwait(false);
                    }
                }

                // An invalid token marks the session unauthenticated even when no refresh was
                // attempted.
                authenticated &= valid;
            }

            if(authenticateOnFailure && !authenticated)
            {
                // make sure we're authenticated
                await EnsureAuthenticatedAsync();
            }

            return User.User.Current != null;
        }

        /// <summary>
        /// Returns true when the current token is already valid, or when AuthenticateAsync produces
        /// a valid one. Any exception yields false, and the license cache is cleared on every path.
        /// </summary>
        public async Task<Boolean> EnsureAuthenticatedAsync()
        {
            ServerResponse = null;

            Alerts.Clear();

            try
            {
                // A still-valid token skips AuthenticateAsync entirely and goes straight to saving
                // the cache.
                if(!(Boolean)ValidateCurrentAccess())
                {
                    // user is authenticated but token has expired
                    var user = await AuthenticateAsync(CancellationToken.None).ConfigureAwait(false);

                    UpdateCurrentUser(user);

                    if(User.User.Current == null)
                    {
                        Alerts.Add(new LicenseInvalidAlert("Authentication failed.", "Could not authenticate user."));
                    }
                    else if((Boolean)ValidateCurrentAccess(out var tampered,
                                                           out _))
                    {
                        // The token validated, but no response was recorded. The user is kept and
                        // true is returned, with an alert about offline mode.
                        if(ServerResponse == null)
                        {
                            Alerts.Add(new LicenseInvalidAlert("Could not connect to license server.", "Could not connect to the license server. This means you are currently running in offline mode and your license will expire shortly (roughly an hour) unless you reconnect."));
                        }
                        else if(ServerResponse.Status != HttpStatusCode.OK)
                        {
                            Alerts.Add(new LicenseInvalidAlert("Authentication failed.", "Could not verify your identity on the server. Please ensure you are connected to the internet to validate your log in."));
                        }
                    }
                    else if(tampered)
                    {
                        Alerts.Add(new LicenseInvalidAlert("Local license corrupt.",
                                                           "The local license cache appears to be corrupt and we can't connect to the license server to refresh it. Please connect to the Internet to retry."));
                        await LogOutAsync(true).ConfigureAwait(false);

                        return false;
                    }
                    else
                    {
                        // This branch relies on ServerResponse having been set during
                        // authentication. If it is null, the exception is caught below and false
                        // is returned.
                        var status = ServerResponse.Status;

                        if(status == HttpStatusCode.Unauthorized)
                        {
                            Alerts.Add(new LicenseInvalidAlert("Authentication failed.", "Could not authenticate user."));
                        }
                        else if(status == HttpStatusCode.NonAuthoritativeInformation)
                        {
                            Alerts.Add(new LicenseInvalidAlert("Local license corrupt.",
                                                               "The local license cache appears to be corrupt and we can't connect to the license server to refresh it. Please connect to the Internet to retry."));
                        }
                        else if(status != HttpStatusCode.OK)
                        {
                            Alerts.Add(new LicenseInvalidAlert("Authentication failed.", "Could not verify your identity on the server. Please ensure you are connected to the internet to validate your log in."));
                        }

                        return false;
                    }
                }

                // The validated user is persisted before the subclass clears its temporary
                // credentials.
                SaveUserCache();
                ClearCredentials();

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                // Runs after every outcome, including exceptions and early returns.
                Licenser.Instance.ClearLicenseCache(true);
            }
        }

        /// <summary>
        /// Sends a refresh_token grant to the token endpoint. A user without a refresh token is
        /// left untouched and ServerResponse keeps its previous value.
        /// </summary>
        public async Task RefreshTokenAsync(HashSet<String> productIds,
                                            CancellationToken cancel)
        {
            // A concurrent caller waits here until the running refresh starts its placeholder task
            // in the finally block.
            if(_isRefreshing) await _isRefreshingTask;

            try
            {
                // The task is created unstarted, so awaiting it blocks until the finally block
                // calls Start.
                _isRefreshingTask = new Task(() => { });
                _isRefreshing     = true;

                var user = User.User.Current;

                if(user == null)
                {
                    // No user means no network call. An Unauthorized response is recorded instead.
                    ServerResponse = new ServerResponse<User.User>(HttpStatusCode.Unauthorized, null, null);
                }
                else if(!String.IsNullOrEmpty(user.refresh_token))
                {
                    var postData = new List<KeyValuePair<String, String>>();

                    postData.Add(new KeyValuePair<String, String>("grant_type",
                                                                  "refresh_token"));
                    postData.Add(new KeyValuePair<String, String>("refresh_token",
                                                                  user.refresh_token));
                    postData.Add(new KeyValuePair<String, String>("client_id",
                                                                  ClientId ?? HostHelpers.GetFullHostIdentifier));
                    // Null productIds are sent as an empty string. Otherwise the IDs are sent
                    // comma-separated, for example "a,b".
                    postData.Add(new KeyValuePair<String, String>("products",
                                                                  productIds == null
                                                                      ? String.Empty
                                                                      : String.Join(",",
                                                                                    productIds)));

                    var response = await API
                                         .PostOAuth<User.User>("token",
                                                               postData,
                                                               cancel,
                                                               "application/x-www-form-urlencoded")
                                         .ConfigureAwait(false);

                    ServerResponse = response;

                    var refreshedUser = response.Payload;

                    // A failed request with a null payload leaves the current user unchanged.
                    UpdateCurrentUser(refreshedUser);
                }

            }
            finally
            {
                _isRefreshing     = false;
                // Starting the placeholder releases any callers waiting on it, and the field is
                // then cleared for the next refresh.
                _isRefreshingTask?.Start();
                _isRefreshingTask = null;
            }
        }

        /// <summary>
        /// Errors while releasing licenses are swallowed, so local logout always completes once a
        /// user exists.
        /// </summary>
        public async Task<String> LogOutAsync(Boolean releaseLicenses = true)
        {
            String response;
            
            try
            {
                if(User.User.Current != null)
                {
                    if(releaseLicenses)
                    {
                        await Licenser.Instance.ReleaseAllLicensesAsync().ConfigureAwait(false);
                    }
                }
                else
                {
                    // The finally block still runs on this path, but with no current user the
                    // cache path is null and nothing is deleted.
                    return "No user found to log out";
                }
            }
            catch
            {
                //don't allow a server side error to actually prevent the client from releasing licenses
            }
            finally
            {
                // delete the cached file
                if(!String.IsNullOrEmpty(UserCachePath) && File.Exists(UserCachePath))
                {
                    // The file is deleted before Current is set to null, because UserCachePath is
                    // derived from the current user.
                    try
                    {
                        // don't let it throw an error if file is in use elsewhere
                        File.Delete(UserCachePath);
                    }
                    catch
                    {
                    }
                }

                User.User.Current = null;
            }

            response = "User successfully logged out";

            return response;
        }


        /// <summary>
        /// Only a user whose IsValid is true is written. Otherwise the existing file is left as it
        /// is.
        /// </summary>
        public void SaveUserCache()
        {
            if(User.User.Current != null && (User.User.Current?.IsValid ?? false))
            {
                SerializationHelpers.SerializeLicense(User.User.Current, UserCachePath);
            }
        }
        
        #endregion

        #region Private methods

        /// <summary>
        /// The file is named after the user's UserName inside the user installation folder, with
        /// the license extension.
        /// </summary>
        private String GetDefaultUserCachePath(User.User user)
        {
            return user == null
                       ? null
                       : SerializationHelpers.BuildFilePath(RENDALOR_InstallationPaths.UserInstallationFolder,
                                                            user.UserName,
                                                            FileExt.License);
        }

        /// <summary>
        /// With no path argument and no current user, the first license file found in the folder is
        /// loaded, whichever user it belongs to.
        /// </summary>
        internal User.User TryLoadCachedCredentials(String path = null)
        {
            if(path == null)
            {
                path = UserCachePath;
            }

            if(String.IsNullOrEmpty(path))
            {
                if(!Directory.Exists(RENDALOR_InstallationPaths.UserInstallationFolder))
                {
                    return null;
                }

                path = Directory.EnumerateFiles(RENDALOR_InstallationPaths.UserInstallationFolder,
                                                "*" + FileExt.License).FirstOrDefault();
            }

            // File.Exists returns false for null, which also covers a folder with no license
            // files.
            if(!File.Exists(path)) return null;

            return SerializationHelpers.DeserializeLicense(path);
        }

        private Boolean _isRefreshing = false;
        /// <summary>
        /// The placeholder task that waiting RefreshTokenAsync callers await. It is non-null only
        /// while a refresh is running.
        /// </summary>
        private Task _isRefreshingTask;

        /// <summary>
        /// Null users are ignored. When Current.Update accepts the new data, the existing object is
        /// kept. Otherwise the new user replaces it, and the result is saved to disk either way.
        /// </summary>
        private void UpdateCurrentUser(User.User user)
        {
            if(user == null) return;

            // If user has been updated, record any changes
            // Most likely user data is still the same
            if(!(User.User.Current?.Update(user) ?? false))
            {
                User.User.Current = user;
            }

            SaveUserCache();
        }

        /// <summary>
        /// With no current user, a null token is validated against ClientId.
        /// </summary>
        private ValidityResponse ValidateCurrentAccess(out Boolean tampered,
                                                       out Boolean refresh)
        {
            return TokenValidator.ValidateToken(User.User.Current?.access_token,
                                                ClientId,
                                                out tampered,
                                                out refresh);
        }

        /// <summary>
        /// Convenience overload for callers that only need the overall validity and not the
        /// tampered or refresh flags.
        /// </summary>
        private ValidityResponse ValidateCurrentAccess()
        {
            return ValidateCurrentAccess(out _,
                                         out _);
        }

        #endregion
    }
}
