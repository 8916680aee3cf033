/*
 * Derives URLs from a package source string by trimming its trailing path segments. The
 * constructor computes the base URL once and then a second copy with any trailing "auth/<segment>"
 * pair removed. The push URL is built from the second copy and the symbols URL from the first. The
 * static Is* helpers classify a source by URI scheme or host and do not use any instance state.
 */
using System;
using System.Linq;
using NuGet.Packaging.Core;

namespace RENDALOR.Web.Content
{
    public class NuGetUrlBuilder
    {
        private readonly string _baseUrl;
        private readonly string _baseUrlWithoutPreAuth;

        public NuGetUrlBuilder(string source)
        {
            _baseUrl = GetBaseUrl(source);
            _baseUrlWithoutPreAuth = GetBaseUrlWithoutPreAuth(_baseUrl);
        }

        public string GetNuGetPushUrl()
        {
            return _baseUrlWithoutPreAuth + "/api/v2/package";
        }

        public string GetSymbolsUrl(PackageIdentity identity)
        {
            return string.Format("{0}/symbols/{1}/{2}", _baseUrl, identity.Id, identity.Version);
        }

        private static string GetBaseUrlWithoutPreAuth(string baseUrl)
        {
            var parts = baseUrl.Split('/').AsEnumerable().Reverse().ToList();

            if (parts.Count >= 2 && parts[1] == "auth")
            {
                var newParts = parts.Skip(2).Reverse();
                return string.Join("/", newParts).TrimEnd('/');
            }

            return baseUrl;
        }

        public static bool IsHttpUrl(string source)
        {
            Uri uri;
            if (Uri.TryCreate(source, UriKind.Absolute, out uri))
            {
                // A prefix match on the scheme accepts both http and https.
                return uri.Scheme.StartsWith("http", StringComparison.OrdinalIgnoreCase);
            }

            return false;
        }

        public static bool IsMyGetUrl(string source)
        {
            Uri uri;
            if (Uri.TryCreate(source, UriKind.Absolute, out uri))
            {
                if (StringComparer.OrdinalIgnoreCase.Equals(uri.Host, "myget.org"))
                {
                    return true;
                }
                return uri.Host.EndsWith(".myget.org", StringComparison.OrdinalIgnoreCase);
            }

            return false;
        }

        public static bool IsNuGetOrgUrl(string source)
        {
            Uri uri;
            if (Uri.TryCreate(source, UriKind.Absolute, out uri))
            {
                if (StringComparer.OrdinalIgnoreCase.Equals(uri.Host, "nuget.org"))
                {
                    return true;
                }
                return uri.Host.EndsWith(".nuget.org", StringComparison.OrdinalIgnoreCase);
            }

            return false;
        }

        public static bool IsVSTSUrl(string source)
        {
            Uri uri;
            if (Uri.TryCreate(source, UriKind.Absolute, out uri))
            {
                if (StringComparer.OrdinalIgnoreCase.Equals(uri.Host, "visualstudio.com"))
                {
                    return true;
                }
                // Apart from the bare domain, only hosts ending in ".pkgs.visualstudio.com" match;
                // other subdomains of visualstudio.com do not.
                return uri.Host.EndsWith(".pkgs.visualstudio.com", StringComparison.OrdinalIgnoreCase);
            }

            return false;
        }

        private static string GetBaseUrl(string source)
        {
            string baseUrl;
            if (source.EndsWith("index.json", StringComparison.OrdinalIgnoreCase))
            {
                var parts = source
                    .Split('/')
                    .AsEnumerable().Reverse()
                    .Skip(3)
                    .Reverse();

                baseUrl = string.Join("/", parts).TrimEnd('/');
            }
            else
            {
                var parts = source
                    .TrimEnd('/')
                    .Split('/')
                    .AsEnumerable().Reverse()
                    .Skip(2)
                    .Reverse();

                baseUrl = string.Join("/", parts).TrimEnd('/');
            }

            return baseUrl;
        }
    }
}
