/*
 * Sends calls to the sign-in server's api/ path through one shared HttpClient and returns each
 * result as a ServerResponse. Post and Get attach the current user's bearer token when a user
 * exists, while PostOAuth sends form-encoded pairs without one. All three go through the private
 * RequestAndParse, which records the status in LastResponse and turns any exception, cancellation
 * included, into a ServiceUnavailable response with no payload. Setting LastResponse to
 * Unauthorized runs UnauthorizedCallback. IsSuccessServerResponse then checks a response against
 * given status codes or the 2xx range.
 */
using RENDALOR.Alerts;
using RENDALOR.Helpers;
using RENDALOR.Web.User;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Web
{
    public static class API
    {
        static API()
        {
            // This sets the protocol for every ServicePointManager connection in the process, not
            // only this client, and it runs before the client is built.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            string validURL = URLRoot + "api/";

            Client = new HttpClient { BaseAddress = new Uri(validURL) };
            // Default headers apply to every request sent through this client.
            Client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        private static readonly HttpClient Client;

        private const int _unauthorizedRetryLimit = 1;

        /// <summary>
        /// Runs synchronously on whichever thread completes a request, once for each Unauthorized
        /// status recorded, including repeats.
        /// </summary>
        internal static Action UnauthorizedCallback { get; set; }

        /// <summary>
        /// Keep track of the last server response for management of user session.
        /// </summary>
        private static HttpStatusCode _lastResponse;
        /// <inheritdoc cref="_lastResponse"/>
        public static HttpStatusCode LastResponse
        {
            get { return _lastResponse; }
            internal set
            {
                _lastResponse = value;

                // Only Unauthorized triggers the callback, and any request or failure overwrites
                // the previous value.
                if (_lastResponse == HttpStatusCode.Unauthorized)
                    UnauthorizedCallback?.Invoke();
            }
        }

        #region URL Constants
        /// <summary>
        /// The sign-in server's address, ending in a slash; the environment setting
        /// RENDALOR_SERVER_URL replaces the default.
        /// </summary>
        internal static readonly string URLRoot = Environment.GetEnvironmentVariable("RENDALOR_SERVER_URL") ?? "https://user.acme.example/";
        #endregion

        #region REST: Public API Methods

        public static async Task<ServerResponse<VM_Message>> RegisterUserAsync(VM_Register model)
        {
            // The model is serialized to JSON by the object overload of Post, and a bearer token
            // is added if a user is signed in.
            return await Post<VM_Message>("Account/Register", model, CancellationToken.None).ConfigureAwait(false);
        }

        public static async Task<ServerResponse<VM_User>> GetProfileAsync()
        {
            ServerResponse<VM_User> response = await Get<VM_User>("Account/Profile", CancellationToken.None).ConfigureAwait(false);

            // This update runs whatever the status, so after a failed call it receives a null
            // payload.
            User.User user = User.User.Current;
            user?.Update(response.Payload);  // Make sure local user reflects most recent server data.

            return response;
        }

        internal static async Task<ServerResponse<T>> PostOAuth<T>(string endpoint, List<KeyValuePair<string, string>> payload, CancellationToken cancel,
                                                                   string contentType = "application/x-www-form-urlencoded") where T : class
        {
            // Nothing here calls AddAuthorization. The pairs become the body, for example
            // a=1&b=x%20y.
            return await RequestAndParse<T>(new HttpRequestMessage(HttpMethod.Post, endpoint)
            {
                Content = new StringContent(KvpToUrlEncodedString(payload), Encoding.UTF8, contentType)
            }, cancel).ConfigureAwait(false);
        }

        /// <summary>
        /// Inside this class, a string argument binds to this overload and is sent as is rather
        /// than serialized again as a JSON string.
        /// </summary>
        private static async Task<ServerResponse<T>> Post<T>(string endpoint, string payload, CancellationToken cancel,
                                                     string contentType = "application/json") where T : class
        {
            return await RequestAndParse<T>(AddAuthorization(new HttpRequestMessage(HttpMethod.Post, endpoint)
            {
                Content = new StringContent(payload, Encoding.UTF8, contentType)
            }), cancel).ConfigureAwait(false);
        }

        internal static async Task<ServerResponse<T>> Post<T>(string endpoint, object payload, CancellationToken cancel) where T : class
        {
            return await Post<T>(endpoint, SerializationHelpers.SerializeDefaultJson(payload), cancel).ConfigureAwait(false);
        }

        internal static async Task<ServerResponse<T>> Get<T>(string endpoint, CancellationToken cancel) where T : class
        {
            return await RequestAndParse<T>(AddAuthorization(new HttpRequestMessage(HttpMethod.Get, endpoint)), cancel).ConfigureAwait(false);
        }
        #endregion

        #region REST: Support Methods

        /// <summary>
        /// This is the singular service client call. Adds try/catch and keeps track of the last response status.
        /// </summary>
        private static async Task<ServerResponse<T>> RequestAndParse<T>(HttpRequestMessage request, CancellationToken cancel) where T : class
        {
            ServerResponse<T> res;
            try
            {
                // A non-success HTTP status does not throw; it comes back as an ordinary response
                // with its status code.
                ServerResponse<T> serverResponse = await Client.RequestAndParse<T>(request, cancel).ConfigureAwait(false);
                res = serverResponse;
                LastResponse = serverResponse.Status;
            }
            catch
            {
                // Network errors, cancellation, bad JSON and failed payload casts all end here and
                // are reported the same way.
                LastResponse = HttpStatusCode.ServiceUnavailable;
                res = new ServerResponse<T>(LastResponse, null, null);
            }
            return res;
        }

        /// <summary>
        /// Sends the request and parses the response payload according to its content type.
        /// </summary>
        public static async Task<ServerResponse<TPayload>> RequestAndParse<TPayload>(this HttpClient client, HttpRequestMessage request, CancellationToken cancel)
        {
            TPayload obj = default(TPayload);
            HttpResponseMessage response = await client.SendAsync(request, cancel).ConfigureAwait(false);

            if (response.Content != null)
            {
                string str = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                byte[] data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                // A response with no Content-Type header maps to text_none, which reaches the
                // default branch and leaves the payload at its default.
                ContentTypeClass contentType = (response.Content.Headers.ContentType == null)
                                                      ? ContentTypeClass.text_none
                                                      : ReferenceLibraries.ContentTypes[response.Content.Headers.ContentType.MediaType];

                // XML and plain text bodies are read but not parsed, so the payload stays default.
                switch (contentType)
                {
                    case ContentTypeClass.xml_ffs:
                    case ContentTypeClass.text_plain:
                        break;
                    case ContentTypeClass.image_binary:
                        // The cast only works when TPayload is byte[] or object; any other type
                        // throws InvalidCastException.
                        obj = (TPayload)(object)data;
                        break;
                    case ContentTypeClass.image_gif:
                    case ContentTypeClass.image_jpeg:
                    case ContentTypeClass.image_png:
                        obj = (TPayload)(object)data;
                        break;
                    case ContentTypeClass.application_json:
                        // A 4xx or 5xx reply with a JSON body is deserialized into the same
                        // payload type as a success.
                        obj = JsonConvert.DeserializeObject<TPayload>(str);
                        break;
                    default:
                        break;
                }
            }

            // Response headers are returned; content headers such as Content-Type are not
            // included.
            return new ServerResponse<TPayload>(response.StatusCode, obj, response.Headers);
        }

        /// <summary>
        /// A null response returns false even when throwOnError is set. A missing payload with
        /// ensurePayload set also returns false without throwing.
        /// </summary>
        public static bool IsSuccessServerResponse(IServerResponse response, bool ensurePayload = false, bool throwOnError = true,
                                                   params HttpStatusCode[] successCodes)
        {
            if (response != null)
            {
                if (ensurePayload)
                    if (response.Payload == null)
                        return false;

                if (successCodes.Length > 0)
                {
                    // Given codes must match exactly, so passing only HttpStatusCode.Created
                    // rejects a 200.
                    for (int ii = 0; ii < successCodes.Length; ii++)
                        if (successCodes[ii] == response.Status)
                            return true;

                    if (throwOnError)
                        throw new CommunicationAlert(AlertLevel.Error, "Server response doesn't indicate success in the context.",
                                                     string.Format("{0:d}: {1}", response.Status, response.Status));
                }
                else
                {
                    // With no codes given, any status from 200 to 299 counts as success. For
                    // example, 204 returns true, and 304 either throws or returns false, depending
                    // on throwOnError.
                    int intStat = (int)response.Status;  // Range-based success check.
                    if (intStat >= 200)
                        if (intStat < 300)
                            return true;

                    if (throwOnError)
                        throw new CommunicationAlert(AlertLevel.Error, "Server response doesn't indicate success in the context.",
                                                     string.Format("{0:d}: {1}", response.Status, response.Status));
                }
            }

            return false;
        }

        private static HttpRequestMessage AddAuthorization(HttpRequestMessage request)
        {
            // With no current user, the request is sent without credentials.
            if (User.User.Current != null)
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", User.User.Current.access_token);

            return request;
        }

        public static string KvpToUrlEncodedString(List<KeyValuePair<string, string>> content)
        {
            // Null keys and values become empty strings, and spaces encode as %20, so ("a b",
            // "1&2") gives "a%20b=1%262". An empty list gives an empty string.
            return string.Join("&", content.Select(kvp => Uri.EscapeDataString(kvp.Key ?? string.Empty) + "=" + Uri.EscapeDataString(kvp.Value ?? string.Empty)));
        }
        #endregion
    }
}
