/*
 * Extends RemoteServer with credentials and is the form that builders return and the serializer
 * reads and writes. The factories mirror those of RemoteServer but add credentials. Primaries
 * always get Credentials.NO_CREDENTIALS, secondaries take the credentials passed by their builder,
 * and CreateDefinition attaches credentials to an existing RemoteServer. WithOptions yields a
 * changed copy, and equality and hashing extend the base versions with the credentials.
 */
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.DiffusionCore.Client.Types;

namespace EvteNex.ClientInterface.Client.Features.RemoteServers
{
    internal class RemoteServerDefinition : RemoteServer, IRemoteServerDefinition
    {
        private readonly ICredentials credentials;

        /// <summary>
        /// Produces the same field shape as RemoteServer.CreatePrimary, with retry delay stored as
        /// text under RETRY_DELAY.
        /// </summary>
        public static RemoteServerDefinition CreatePrimaryDefinition(
            string name,
            List<string> urls,
            int retryDelay,
            string connector) => new RemoteServerDefinition(
            RemoteServerType.PRIMARY_INITIATOR,
            name,
            urls,
            string.Empty,
            new Dictionary<RemoteServerConnectionOption, string>
                {{RemoteServerConnectionOption.RETRY_DELAY, retryDelay.ToString()}},
            null,
            connector,
            Credentials.NO_CREDENTIALS);

        public static RemoteServerDefinition CreateSecondaryDefinition(RemoteServerType type,
            string name, string url,
            string principal,
            Dictionary<RemoteServerConnectionOption, string> connectionOptions,
            string missingTopicNotificationFilter,
            ICredentials credentials
        ) =>
            new RemoteServerDefinition(type, name, new List<string> {url}, principal, connectionOptions,
                missingTopicNotificationFilter, null, credentials);

        /// <summary>
        /// Reuses the remote server's URL list and options dictionary by reference rather than
        /// copying them.
        /// </summary>
        public static RemoteServerDefinition CreateDefinition(RemoteServer remoteServer, ICredentials credentials) =>
            new RemoteServerDefinition(remoteServer.RemoteServerType, remoteServer.Name, remoteServer.Urls,
                remoteServer.Principal, remoteServer.ConnectionOptions, remoteServer.MissingTopicNotificationFilter,
                remoteServer.Connector, credentials);

        private RemoteServerDefinition(RemoteServerType type, string name,
            List<string> urls,
            string principal,
            Dictionary<RemoteServerConnectionOption, string> connectionOptions,
            string missingTopicNotificationFilter,
            string connector,
            ICredentials credentials) : base(type, name, urls, principal, connectionOptions,
            missingTopicNotificationFilter, connector)
        {
            this.credentials = credentials;
        }

        /// <summary>
        /// Builds a new definition instead of changing this one; the URL list is rebuilt from
        /// ServerUrl, so it holds only the first URL.
        /// </summary>
        public RemoteServerDefinition WithOptions(Dictionary<RemoteServerConnectionOption, string> options) =>
            new RemoteServerDefinition(RemoteServerType, Name, new List<string> {ServerUrl}, Principal, options,
                MissingTopicNotificationFilter, Connector, GetCredentials());

        public ICredentials GetCredentials()
        {
            return credentials;
        }


        public override int GetHashCode()
        {
            const int prime = 31;
            int result = base.GetHashCode();
            // The base hash is folded once more with multiplier 31 and the credentials hash.
            result = prime * result + credentials.GetHashCode();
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

            if (GetType() != obj.GetType())
            {
                return false;
            }

            var other = (RemoteServerDefinition) obj;
            // base.Equals checks the type again along with every server field, and then the
            // credentials are compared.
            return base.Equals(other) && credentials.Equals(other.credentials);
        }
    }
}
