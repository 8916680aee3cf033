using Newtonsoft.Json.Linq;
using RENDALOR.Web.User;
using System;
using System.Collections.Generic;
using System.Text;

namespace RENDALOR.Authentication
{
    /// <summary>
    /// Reads the access tokens the sign-in server issues (JSON web tokens: header, claims and
    /// signature, each base64url-encoded). A token counts only when its signature verifies against
    /// the server's signing key, and no such key ships with the program, so every token is refused
    /// here and the licences a token claims are never taken from it.
    /// </summary>
    internal static class TokenValidator
    {
        internal static ValidityResponse ValidateToken(string token, string clientId, out bool tampered, out bool refresh)
        {
            tampered = false;
            refresh = false;
            if (string.IsNullOrEmpty(token))
                return new ValidityResponse(false);

            var claims = ReadClaims(token);
            if (claims == null)
            {
                tampered = true;
                return new ValidityResponse(false);
            }

            // An expired token asks for a refresh from the server.
            var expiry = (long?)claims["exp"];
            if (expiry == null || DateTimeOffset.FromUnixTimeSeconds(expiry.Value) <= DateTimeOffset.UtcNow)
                refresh = true;

            // Without the server's signing key the signature cannot be verified, so the claims
            // cannot be trusted.
            tampered = true;
            return new ValidityResponse(false);
        }

        /// <summary>
        /// The licences of a token that validates; null for any other.
        /// </summary>
        internal static List<License> DecodeLicenses(string token)
        {
            if (!ValidateToken(token, null, out _, out _))
                return null;
            return ReadClaims(token)?["licenses"]?.ToObject<List<License>>();
        }

        private static JObject ReadClaims(string token)
        {
            var parts = token.Split('.');
            if (parts.Length != 3)
                return null;
            try
            {
                var claims = parts[1].Replace('-', '+').Replace('_', '/');
                claims = claims.PadRight(claims.Length + (4 - claims.Length % 4) % 4, '=');
                return JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(claims)));
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
