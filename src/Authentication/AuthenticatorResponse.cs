/*
 * Represents an authenticator's decision: allow with a property map, abstain, or deny. Deny and
 * Abstain are single shared instances with empty maps, created on first use, while each Allow
 * builds a new instance around the given map. Apply replays a decision onto an
 * IAuthenticatorCallback. Equality compares the type and the property pairs.
 */
using EvteNex.ClientInterface.Client.Security.Authentication;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvteNex.ClientInterface.Authentication
{
    internal sealed class AuthenticatorResponse
    {
        /// <summary>
        /// Lazy&lt;T&gt; defers creation until first read. In its default mode it builds the
        /// instance only once, even when several threads read it.
        /// </summary>
        private static readonly Lazy<AuthenticatorResponse> DENY_INSTANCE = new Lazy<AuthenticatorResponse>(
            () => new AuthenticatorResponse(
                AuthenticatorResponseType.DENY,
                new Dictionary<string, string>()));

        private static readonly Lazy<AuthenticatorResponse> ABSTAIN_INSTANCE = new Lazy<AuthenticatorResponse>(
            () => new AuthenticatorResponse(
                AuthenticatorResponseType.ABSTAIN,
                new Dictionary<string, string>()));

        public static AuthenticatorResponse Deny => DENY_INSTANCE.Value;

        public static AuthenticatorResponse Abstain => ABSTAIN_INSTANCE.Value;

        /// <summary>
        /// The map is stored as given, and a null map makes the private constructor throw.
        /// </summary>
        public static AuthenticatorResponse Allow(IReadOnlyDictionary<string, string> properties)
        {
            return new AuthenticatorResponse(
                AuthenticatorResponseType.ALLOW,
                properties);
        }

        public AuthenticatorResponseType Type
        {
            get;
        }

        public IReadOnlyDictionary<string, string> Properties
        {
            get;
        }

        private AuthenticatorResponse(AuthenticatorResponseType type, IReadOnlyDictionary<string, string> properties)
        {
            Type = type;
            Properties = properties ?? throw new ArgumentNullException(nameof(properties));
        }

        public void Apply(IAuthenticatorCallback callback)
        {
            switch (Type)
            {
                case AuthenticatorResponseType.ALLOW:
                    callback.Allow(Properties);
                    break;
                case AuthenticatorResponseType.ABSTAIN:
                    callback.Abstain();
                    break;
                case AuthenticatorResponseType.DENY:
                // Any type value outside the three named members is treated as a deny.
                default:
                    callback.Deny();
                    break;
            }
        }

        public override bool Equals(object obj)
        {
            // Properties compare as key-value sets, so {a:1} equals another {a:1} but not {a:2}.
            return this == obj ||
                   obj is AuthenticatorResponse response &&
                   Type == response.Type &&
                   Properties.Count == response.Properties.Count &&
                   !Properties.Except(response.Properties).Any();
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(
                Type.GetHashCode(),
                HashCode.GetKeyValueHashCode(Properties));
        }

        public override string ToString()
        {
            var builder = new StringBuilder(@"Type=").Append(Type);
            // Deny, Abstain and an Allow with no properties print only the type, for example
            // "Type=DENY".
            if (Properties.Count > 0)
            {
                builder
                .Append(@", Properties=[")
                .Append(string.Join(@", ", Properties.Select(x => "{" + x.Key + " : " + x.Value + "}")))
                .Append(']');
            }

            return builder.ToString();
        }
    }
}
