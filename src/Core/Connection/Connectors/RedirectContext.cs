/*
 * Validates and applies server redirects during connection setup. Redirect checks the HTTP status
 * and Location of a redirect response and resolves the location against the current destination.
 * It then refuses a move from a secure to an insecure scheme, enforces the redirect limit and
 * rejects any target seen before, and returns attributes with the new destination. One instance
 * follows one chain of redirects, because its visited set, seeded with the origin, carries the
 * loop and limit state between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Connection;
using EvteNex.ClientInterface.Connection.Protocol;
using EvteNex.ClientInterface.Utils;

namespace EvteNex.ClientInterface.Core.Connection.Connectors
{
    sealed class RedirectContext
    {
        public const string REDIRECT_LIMIT_PROPERTY = "EvteNex.ClientInterface.RedirectLimit";
        const int DEFAULT_REDIRECT_LIMIT = 5;
        const string DEFAULT_PATH = "/diffusion";
        static readonly Regex URI_REFERENCE = new Regex(@"\A(?:(?<scheme>[^:/?#]+):)?(?://(?<authority>[^/?#]*))?(?<path>[^?#]*)(?:\?(?<query>[^#]*))?(?:#(?<fragment>.*))?\z", RegexOptions.CultureInvariant | RegexOptions.Singleline);
        static readonly Regex SCHEME = new Regex(@"\A[A-Za-z][A-Za-z0-9+.-]*\z", RegexOptions.CultureInvariant);
        static readonly Regex PATH = new Regex(@"\A(?:[A-Za-z0-9._~!$&'()*+,;=:@/-]|%[0-9A-Fa-f]{2})*\z", RegexOptions.CultureInvariant);
        static readonly Regex QUERY_OR_FRAGMENT = new Regex(@"\A(?:[A-Za-z0-9._~!$&'()*+,;=:@/?\[\]-]|%[0-9A-Fa-f]{2})*\z", RegexOptions.CultureInvariant);
        static readonly Regex SERVER = new Regex(@"\A(?:(?:[A-Za-z0-9._~!$&'()*+,;=:-]|%[0-9A-Fa-f]{2})*@)?(?<host>\[[^\]]*\]|[^:\[\]]*)(?::(?<port>[0-9]*))?\z", RegexOptions.CultureInvariant);
        static readonly Regex HOST_NAME = new Regex(@"\A[A-Za-z0-9](?:[A-Za-z0-9-]*[A-Za-z0-9])?(?:\.[A-Za-z0-9](?:[A-Za-z0-9-]*[A-Za-z0-9])?)*\.?\z", RegexOptions.CultureInvariant);
        static readonly Regex IPV4 = new Regex(@"\A(?:(?:25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[1-9]?[0-9])\.){3}(?:25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[1-9]?[0-9])\z", RegexOptions.CultureInvariant);
        static readonly Regex NUMBER = new Regex(@"\A(?:[0-9]+|0[xX][0-9A-Fa-f]*)\z", RegexOptions.CultureInvariant);
        static readonly Regex ZONE = new Regex(@"\A[A-Za-z0-9_.]+\z", RegexOptions.CultureInvariant);

        readonly int redirectLimit;
        /// <summary>
        /// This holds the origin plus every accepted target, so its size is one more than the
        /// number of redirects followed.
        /// </summary>
        readonly HashSet<(string Scheme, string Host, int Port, string Path, string Query)> visited = new HashSet<(string, string, int, string, string)>();

        public RedirectContext(Uri origin)
        {
            redirectLimit = GetRedirectLimit();
            visited.Add(LoopKey(origin));
        }

        public ConnectionAttributes Redirect(ConnectionAttributes attributes, in ConnectionResponse response)
        {
            if (!IsSupportedStatus(response.RedirectStatusCode))
            {
                throw new SessionEstablishmentException("Unsupported redirect status: " + StringUtils.Printable(response.RedirectStatusLine));
            }
            if (string.IsNullOrEmpty(response.RedirectLocation))
            {
                throw new SessionEstablishmentException("Redirect has no location header");
            }

            var redirected = ResolveLocation(attributes.Destination, response.RedirectLocation);
            if (ProtocolFactory.IsSecureProtocolScheme(attributes.Destination.Scheme)
                && !ProtocolFactory.IsSecureProtocolScheme(redirected.Scheme))
            {
                throw new SessionEstablishmentException("Attempt to redirect a secure connection to an insecure connection.");
            }
            // With the default limit of 5, the count is 1 at the first redirect and 5 at the
            // fifth, so both are allowed, while the sixth finds 6 and throws. A limit of 0 rejects
            // the first redirect.
            if (visited.Count > redirectLimit)
            {
                throw new SessionEstablishmentException("The number of redirections has exceeded the limit of " + redirectLimit);
            }
            if (!visited.Add(LoopKey(redirected)))
            {
                throw new SessionEstablishmentException("Redirect url " + StringUtils.MaskQueryAndUserInfo(redirected.AbsoluteUri) + " duplicate");
            }
            return attributes.SetDestination(redirected);
        }

        /// <summary>
        /// Two URIs clash when their scheme, host, port, unescaped path and query all match. User
        /// info and fragment are ignored, and percent-escapes in the path are decoded, so /a%62 and
        /// /ab count as one target.
        /// </summary>
        static (string Scheme, string Host, int Port, string Path, string Query) LoopKey(Uri uri)
        {
            return (uri.Scheme, uri.Host, uri.Port, Uri.UnescapeDataString(uri.AbsolutePath), uri.Query);
        }

        static bool IsSupportedStatus(int statusCode)
        {
            // 303 and every other 3xx code are refused.
            return statusCode == 301 || statusCode == 302 || statusCode == 307 || statusCode == 308;
        }

        static Uri ResolveLocation(Uri redirected, string location)
        {
            if (!IsValidLocation(location) || !Uri.TryCreate(redirected, location, out var uri))
            {
                throw InvalidLocation(location);
            }

            UriBuilder locationBuilder = new UriBuilder(uri)
            {
                UserName = string.Empty,
                Password = string.Empty,
                Fragment = string.Empty,
            };
            switch (uri.Scheme)
            {
                case "http":
                    locationBuilder.Scheme = "ws";
                    break;
                case "https":
                    locationBuilder.Scheme = "wss";
                    break;
            }
            if (!ProtocolFactory.IsValidProtocolScheme(locationBuilder.Scheme))
            {
                throw InvalidLocation(location);
            }
            if (locationBuilder.Path == "/")
            {
                locationBuilder.Path = DEFAULT_PATH;
            }
            // A bare '?' with no query text is cleared.
            if (locationBuilder.Query == "?")
            {
                locationBuilder.Query = string.Empty;
            }
            // Building can still fail on a value that the checks let through, and that failure is
            // reported as the same invalid-location error.
            try
            {
                return locationBuilder.Uri;
            }
            catch (UriFormatException)
            {
                throw InvalidLocation(location);
            }
        }

        static bool IsValidLocation(string location)
        {
            var match = URI_REFERENCE.Match(location);
            var scheme = match.Groups["scheme"];
            var path = match.Groups["path"].Value;
            // Each part of the reference may use only the characters its pattern allows, with a
            // percent escape written as % followed by two hex digits, so a space or a lone % fails
            // here.
            if (!match.Success
                || scheme.Success && !SCHEME.IsMatch(scheme.Value)
                || !PATH.IsMatch(path)
                || !QUERY_OR_FRAGMENT.IsMatch(match.Groups["query"].Value)
                || !QUERY_OR_FRAGMENT.IsMatch(match.Groups["fragment"].Value))
            {
                return false;
            }

            var authority = match.Groups["authority"];
            if (!authority.Success)
            {
                // Without an authority the reference must be relative, with no scheme and no ':'
                // in its first path segment, so '/other' and 'next?x=1' pass but 'mailto:x' fails.
                return !scheme.Success && path.Split('/')[0].IndexOf(':') < 0;
            }
            var server = SERVER.Match(authority.Value);
            string portString = server.Groups["port"].Value;
            // The port may be empty, as in 'host:', or digits only from 1 to 65535, so '0' fails.
            return server.Success
                && IsValidHost(server.Groups["host"].Value)
                && (portString.Length == 0
                    || (int.TryParse(portString, NumberStyles.None, CultureInfo.InvariantCulture, out int port)
                        && port >= 1
                        && port <= 65535));
        }

        static bool IsValidHost(string host)
        {
            // A bracketed host is an IP literal with an optional zone, so '[fe80::1%eth0]' passes
            // because 'eth0' matches ZONE and 'fe80::1' parses as an address.
            if (host.StartsWith("[", StringComparison.Ordinal))
            {
                var literal = host.Substring(1, host.Length - 2);
                int zone = literal.IndexOf('%');
                return (zone < 0 || ZONE.IsMatch(literal.Substring(zone + 1)))
                    && IPAddress.TryParse(zone < 0 ? literal : literal.Substring(0, zone), out _);
            }

            var labels = host.TrimEnd('.').Split('.');
            return HOST_NAME.IsMatch(host)
                && (labels.Length != 1
                    ? char.IsLetter(labels[labels.Length - 1][0]) || IPV4.IsMatch(host)
                    : !NUMBER.IsMatch(labels[0]));
        }

        static SessionEstablishmentException InvalidLocation(string location)
        {
            return new SessionEstablishmentException("Invalid redirect location : " + StringUtils.MaskQueryAndUserInfo(location));
        }

        static int GetRedirectLimit()
        {
            // The var pattern matches every value, null included. Null, a non-integer string or
            // any other type falls through to the default of 5, and no lower bound is applied to a
            // configured value.
            if (AppContext.GetData(REDIRECT_LIMIT_PROPERTY) is var limitData)
            {
                switch(limitData){
                    case int numericLimit:
                        return numericLimit;
                    case string textLimit when int.TryParse(textLimit, NumberStyles.Integer, CultureInfo.InvariantCulture, out int parsedLimit):
                        return parsedLimit;
                }
            }
            return DEFAULT_REDIRECT_LIMIT;
        }
    }
}
