/*
 * Holds one authentication attempt for a registered authenticator: the principal, the credentials,
 * the current session properties, the proposed properties and the id of the conversation it
 * belongs to. All five values are required. Equality, hashing and the text form each cover every
 * one of them.
 */
using EvteNex.ClientInterface.Conversation;
using EvteNex.DiffusionCore.Client.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvteNex.ClientInterface.Authentication
{
    internal sealed class AuthenticatorRequest
    {
        public string Principal
        {
            get;
        }

        public ICredentials Credentials
        {
            get;
        }

        public IReadOnlyDictionary<string, string> SessionProperties
        {
            get;
        }

        public IReadOnlyDictionary<string, string> ProposedProperties
        {
            get;
        }

        public ConversationId ConversationId
        {
            get;
        }

        /// <summary>
        /// Each argument is null-checked here, so the comparison, hashing and formatting methods
        /// below use the properties without checks.
        /// </summary>
        public AuthenticatorRequest(string principal, ICredentials credentials, IReadOnlyDictionary<string, string> sessionProperties, IReadOnlyDictionary<string, string> proposedProperties, ConversationId conversationId)
        {
            Principal = principal ?? throw new ArgumentNullException(nameof(principal));
            Credentials = credentials ?? throw new ArgumentNullException(nameof(credentials));
            SessionProperties = sessionProperties ?? throw new ArgumentNullException(nameof(sessionProperties));
            ProposedProperties = proposedProperties ?? throw new ArgumentNullException(nameof(proposedProperties));
            ConversationId = conversationId ?? throw new ArgumentNullException(nameof(conversationId));
        }

        public override bool Equals(object obj)
        {
            // The property maps compare as sets of key-value pairs. Equal counts, plus no pair of
            // this map missing from the other, means both hold the same pairs, because keys are
            // unique. For example, {a:1, b:2} equals {b:2, a:1} but not {a:1, b:3}.
            return this == obj ||
                   obj is AuthenticatorRequest request &&
                   Principal == request.Principal &&
                   Credentials.Equals(request.Credentials) &&
                   SessionProperties.Count == request.SessionProperties.Count &&
                   !SessionProperties.Except(request.SessionProperties).Any() &&
                   ProposedProperties.Count == request.ProposedProperties.Count &&
                   !ProposedProperties.Except(request.ProposedProperties).Any() &&
                   ConversationId.Equals(request.ConversationId);
        }

        public override int GetHashCode()
        {
            // The maps are hashed by their key-value contents, which matches the content-based
            // comparison in Equals.
            return HashCode.Combine(
                Principal.GetHashCode(),
                Credentials.GetHashCode(),
                HashCode.GetKeyValueHashCode(SessionProperties),
                HashCode.GetKeyValueHashCode(ProposedProperties),
                ConversationId.GetHashCode());
        }

        public override string ToString()
        {
            // Each map is rendered as "{key : value}" entries joined by commas, in the map's
            // enumeration order.
            return new StringBuilder()
                .Append(@"Principal=").Append(Principal)
                .Append(@", Credentials={").Append(Credentials)
                .Append(@"}, SessionProperties=[")
                .Append(string.Join(@", ", SessionProperties.Select(x => "{" + x.Key + " : " + x.Value + "}")))
                .Append(@"], ProposedProperties=[")
                .Append(string.Join(@", ", ProposedProperties.Select(x => "{" + x.Key + " : " + x.Value + "}")))
                .Append(@"], ConversationId={")
                .Append(ConversationId).Append('}')
                .ToString();
        }
    }
}
