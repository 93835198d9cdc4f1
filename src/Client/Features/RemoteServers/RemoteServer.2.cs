/*
 * Holds one remote server configuration behind the IPrimaryInitiator, ISecondaryAcceptor and
 * ISecondaryInitiator interfaces. Its properties have private setters and are set once in the
 * constructor. The factory methods shape the fields per kind. Primaries get an empty principal, a
 * null filter, and their retry delay stored as a string under RETRY_DELAY in the connection
 * options. Secondaries get a one-element URL list and a null connector. Equality, hashing and
 * ToString cover every field, and ToString picks its layout by server type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Utils;
using EvteNex.DiffusionCore.Utilities;

namespace EvteNex.ClientInterface.Client.Features.RemoteServers
{
    internal class RemoteServer : IPrimaryInitiator, ISecondaryAcceptor, ISecondaryInitiator
    {
        /// <summary>
        /// The delay is kept as text, for example 2500 becomes "2500", and RetryDelay converts it
        /// back with Convert.ToInt32.
        /// </summary>
        public static RemoteServer CreatePrimary(string name, List<string> urls, int retryDelay, string connector) => new RemoteServer(
            RemoteServerType.PRIMARY_INITIATOR, 
            name, 
            urls, 
            string.Empty, 
            new Dictionary<RemoteServerConnectionOption, string> { { RemoteServerConnectionOption.RETRY_DELAY, retryDelay.ToString() } }, 
            null,
            connector);

        /// <summary>
        /// The single url becomes Urls[0], which is what ServerUrl and PrimaryHostName both return.
        /// </summary>
        public static RemoteServer CreateSecondary(RemoteServerType type, string name, string url, string principal,
            Dictionary<RemoteServerConnectionOption, string> connectionOptions, string missingTopicNotificationFilter) =>
            new RemoteServer(type, name, new List<string> { url }, principal, connectionOptions,
                missingTopicNotificationFilter, null);

        /// <summary>
        /// Copies the server fields of a definition into a plain RemoteServer, so anything held
        /// only by RemoteServerDefinition, such as its credentials, is not carried over.
        /// </summary>
        public static RemoteServer Create(RemoteServerDefinition from)
        {
            if (from == null)
            {
                throw new ArgumentNullException(nameof(from));
            }

            return new RemoteServer(from.RemoteServerType, from.Name, from.Urls, from.Principal,
                from.ConnectionOptions, from.MissingTopicNotificationFilter, from.Connector);
        }

        /// <summary>
        /// The list and dictionary references are stored as passed, not copied, so later changes
        /// made through the caller's references show through here.
        /// </summary>
        internal RemoteServer(RemoteServerType type, string name, List<string> urls, string principal,
            Dictionary<RemoteServerConnectionOption, string> connectionOptions, string missingTopicNotificationFilter, string connector)
        {
            RemoteServerType = type;
            Name = name;
            Urls = urls ?? null;
            Principal = principal;
            ConnectionOptions = connectionOptions ?? null;
            MissingTopicNotificationFilter = missingTopicNotificationFilter;
            Connector = connector;
        }

        public string Name { get; private set; }

        /// <inheritdoc />
        public string ServerUrl => Urls.Count > 0 ? Urls[0] : null;

        /// <inheritdoc />
        public string PrimaryHostName => Urls.Count > 0 ? Urls[0] : null;

        /// <inheritdoc />
        public string Principal { get; private set; }

        /// <inheritdoc />
        public Dictionary<RemoteServerConnectionOption, string> ConnectionOptions { get; private set; }

        public string MissingTopicNotificationFilter { get; private set; }

        /// <inheritdoc />
        public RemoteServerType RemoteServerType { get; private set; }

        /// <inheritdoc />
        public List<string> Urls { get; private set; }

        /// <inheritdoc />
        public string Connector { get; private set; }

        /// <inheritdoc />
        public int RetryDelay =>
            ConnectionOptions.TryGetValue(RemoteServerConnectionOption.RETRY_DELAY, out string delay)
                ? Convert.ToInt32(delay)
                : 1000;

        /// <summary>
        /// Starts at 1 and folds in each field with multiplier 31, so field order affects the
        /// result. Urls and ConnectionOptions go through the HashCode helpers, paired with the
        /// helper comparisons in Equals. A null filter or connector contributes 0.
        /// </summary>
        public override int GetHashCode()
        {
            const int prime = 31;
            int result = 1;
            result = prime * result + RemoteServerType.GetHashCode();
            result = prime * result + Name.GetHashCode();
            result = prime * result + HashCode.GetValueHashCode(Urls);
            result = prime * result + Principal.GetHashCode();
            result = prime * result + HashCode.GetKeyValueHashCode(ConnectionOptions);
            result = prime * result + (MissingTopicNotificationFilter?.GetHashCode() ?? 0);
            result = prime * result + (Connector?.GetHashCode() ?? 0);
            return result;
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            if (obj == null)
            {
                return false;
            }

            // The exact type check means a RemoteServer never equals a RemoteServerDefinition with
            // the same fields, which keeps equality symmetric with the subclass override.
            if (GetType() != obj.GetType())
            {
                return false;
            }

            var other = (RemoteServer) obj;
            // The filter and connector compare with null awareness: both null counts as equal,
            // while exactly one null does not.
            return RemoteServerType == other.RemoteServerType
                   && Name.Equals(other.Name)
                   && EnumerableHelpers.SequenceEquals(Urls, other.Urls)
                   && Principal.Equals(other.Principal)
                   && DictionaryUtils.DictionariesEquals(ConnectionOptions, other.ConnectionOptions)
                   && (MissingTopicNotificationFilter?.Equals(other.MissingTopicNotificationFilter) ?? other.MissingTopicNotificationFilter == null)
                   && (Connector?.Equals(other.Connector) ?? other.Connector == null);
        }

        public override string ToString()
        {
            // Primaries list every URL, the connector and the parsed retry delay. Acceptors label
            // the first URL "Host Name" and other types label it "URL", printing an empty string
            // when there are no URLs.
            if (RemoteServerType == RemoteServerType.PRIMARY_INITIATOR)
            {
                return RemoteServerType + " [Name=" + Name + ", URLs=[" + string.Join(",", Urls) + "], Connector=" +
                       Connector + ", Retry Delay=" + RetryDelay + "]";
            }
            if (RemoteServerType == RemoteServerType.SECONDARY_ACCEPTOR)
            {
                return RemoteServerType + " [Name=" + Name + ", Host Name=" +
                       (Urls.Count == 0 ? "" : Urls[0]) + ", Principal=" + Principal + ", Connection Options=" +
                       DictionaryToString(ConnectionOptions) + ", Missing Topic Notification Filter=" +
                       MissingTopicNotificationFilter + "]";
            }
            return RemoteServerType + " [Name=" + Name + ", URL=" + (Urls.Count == 0 ? "" : Urls[0]) +
                   ", Principal=" + Principal + ", Connection Options=" + DictionaryToString(ConnectionOptions) +
                   ", Missing Topic Notification Filter=" + MissingTopicNotificationFilter + "]";
        }

        private string DictionaryToString<TKey, TValue>(IDictionary<TKey, TValue> dictionary)
        {
            // Renders as {KEY1=v1,KEY2=v2} in the dictionary's enumeration order.
            return "{" + string.Join(",", dictionary.Select(kv => kv.Key + "=" + kv.Value).ToArray()) + "}";
        }
    }
}
