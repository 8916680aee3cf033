/*
 * Sends a username and password to the OAuth "token" endpoint as a password-grant form post,
 * returns the user payload, and keeps the full response in ServerResponse. Username and Password
 * are filled by the SetCredentials overloads or by subclasses, and are wiped by ClearCredentials.
 * Secure-login models have their SecureString converted to a plain string, and the model's plain
 * Password is used when no SecureString is given.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Web;
using RENDALOR.Web.User;
using RENDALOR.Helpers;
using System.Security;
using System.Runtime.InteropServices;

namespace RENDALOR.Authentication
{
    public class CredentialAuthenticationProvider : AuthenticationProviderBase
    {
        public string Username { get; protected set; }
        public string Password { get; protected set; }

        protected override async Task<User> AuthenticateAsync(CancellationToken cancel = new CancellationToken())
        {
            // The password is escaped with Uri.EscapeDataString before going into the form data,
            // and client_id comes from HostHelpers.GetFullHostIdentifier.
            var data = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string,string>("grant_type", "password"),
                new KeyValuePair<string,string>("username", Username),
                new KeyValuePair<string,string>("password", Uri.EscapeDataString(Password)),
                new KeyValuePair<string,string>("client_id", HostHelpers.GetFullHostIdentifier),
            };
            var serverResp = await API.PostOAuth<User>("token", data, cancel, "application/x-www-form-urlencoded").ConfigureAwait(false);
            // The response is stored on the provider so its status and details remain available
            // after the call returns.
            ServerResponse = serverResp;

            var user = serverResp.Payload;
            return user;
        }

        protected override void ClearCredentials()
        {
            // Both values are nulled, so a later AuthenticateAsync without new SetCredentials
            // would send null fields.
            Username = null;
            Password = null;
        }

        public void SetCredentials(string username, string password)
        {
            Username = username;
            Password = password;
        }
        public void SetCredentials(IVM_Login model)
        {
            SetCredentials(model.Email, model.Password);
        }
        public void SetCredentials(IVM_SecureLogin model)
        {
            // SecureStringToString returns null when SecurePassword is null, so the ?? falls back
            // to model.Password.
            SetCredentials(model.Email, SecureStringToString(model.SecurePassword) ?? model.Password);
        }

        private static string SecureStringToString(SecureString value)
        {
            if (value == null) { return null; }

            // Starting at Zero lets the finally block run even if marshaling throws before a
            // pointer is assigned.
            IntPtr valuePtr = IntPtr.Zero;
            try
            {
                valuePtr = Marshal.SecureStringToGlobalAllocUnicode(value);
                return Marshal.PtrToStringUni(valuePtr);
            }
            finally
            {
                // The unmanaged copy is zeroed and freed in every case, but the returned managed
                // string still holds the plain text.
                Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
            }
        }
    }
}
