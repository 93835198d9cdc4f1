using System;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.DiffusionCore.Client.Types;

namespace EvteNex.ClientInterface.Client.Features.RemoteServers
{
    /// <summary>
    /// A remote server definition.
    ///
    /// This is a <see cref="RemoteServer"/> with a <see cref="Credentials"/>
    /// </summary>
    internal class RemoteServerDefinition :
        RemoteServer, IRemoteServerDefinition
    {
        /// <summary>
        /// The security credentials.
        /// </summary>
        private readonly EvteNex.DiffusionCore.Client.Types.ICredentials credentials;

        /// <summary>
        /// Creates a primary definition.
        /// </summary>
        ///
        /// <param name="name"> The name </param>
        /// <param name="urls"> The URLs </param>
        /// <param name="retryDelay"> The retry delay in milliseconds </param>
        /// <param name="connector"> The connector </param>
        ///
        /// <returns> The primary initiator </returns>
        public static RemoteServerDefinition CreatePrimaryDefinition(
            string name,
            List<string> urls,
            int retryDelay,
            string connector)
        {
            // Same fields as RemoteServer.CreatePrimary, plus NO_CREDENTIALS, so credentials is
            // never null for a primary.
            return new RemoteServerDefinition(
                EvteNex.ClientInterface.Client.Features.Control.Clients.RemoteServerType.PRIMARY_INITIATOR,
                name,
                urls,
                string.Empty,
                new Dictionary<RemoteServerConnectionOption, string>()
                {
                    { RemoteServerConnectionOption.RETRY_DELAY, retryDelay.ToString() }
                },
                null,
                connector,
                Credentials.NO_CREDENTIALS);
        }

        /// <summary>
        /// Creates a secondary definition.
        /// </summary>
        ///
        /// <param name="type"> The server type <see cref="RemoteServerType.SECONDARY_ACCEPTOR"/> or
        ///     <see cref="RemoteServerType.SECONDARY_INITIATOR"/></param>
        /// <param name="name"> The name </param>
        /// <param name="url"> The URL </param>
        /// <param name="principal"> The principal </param>
        /// <param name="connectionOptions"> The options </param>
        /// <param name="missingTopicNotificationFilter">
        ///     The missing topic notification filter </param>
        /// <param name="credentials"> The credentials to use for this server </param>
        /// 
        /// <returns> The secondary definition </returns>
        public static RemoteServerDefinition CreateSecondaryDefinition(
            RemoteServerType type,
            string name,
            string url,
            string principal,
            Dictionary<RemoteServerConnectionOption, string> connectionOptions,
            string missingTopicNotificationFilter,
            ICredentials credentials)
        {
            // Credentials are stored as given; the secondary builders never pass null.
            return new RemoteServerDefinition(
                type,
                name,
                new List<string> { url },
                principal,
                connectionOptions,
                missingTopicNotificationFilter,
                null,
                credentials);
        }

        /// <summary>
        /// Create a definition from an existing remote server and credentials
        /// </summary>
        ///
        /// <param name="remoteServer"> The underlying remote server </param>
        /// <param name="credentials"> The credentials to use for this server </param>
        ///
        /// <returns> the definition </returns>
        public static RemoteServerDefinition CreateDefinition(
            RemoteServer remoteServer,
            ICredentials credentials)
        {
            // Rebuilds from the server's fields. The base constructor copies the options again,
            // and the URL list is shared with remoteServer.
            return new RemoteServerDefinition(
                remoteServer.RemoteServerType,
                remoteServer.Name,
                remoteServer.Urls,
                remoteServer.Principal,
                remoteServer.ConnectionOptions,
                remoteServer.MissingTopicNotificationFilter,
                remoteServer.Connector,
                credentials);
        }

        /// <summary>
        /// Constructs the internal state.
        /// </summary>
        ///
        /// <param name="type"> The remote server type </param>
        /// <param name="name"> The name </param>
        /// <param name="urls"> The Diffusion URLs </param>
        /// <param name="principal"> The principal </param>
        /// <param name="connectionOptions"> The options </param>
        /// <param name="missingTopicNotificationFilter">
        ///     The missing topic notification filter </param>
        /// <param name="connector"> The connector name </param>
        /// <param name="credentials"> The credentials to use for this server </param>
        private RemoteServerDefinition(
            RemoteServerType type,
            string name,
            List<string> urls,
            string principal,
            Dictionary<RemoteServerConnectionOption, string> connectionOptions,
            string missingTopicNotificationFilter,
            string connector,
            ICredentials credentials) : base(
                type,
                name,
                urls,
                principal,
                connectionOptions,
                missingTopicNotificationFilter,
                connector)
        {
            // Used in Equals and GetHashCode without a null check.
            this.credentials = credentials;
        }

        /// <summary>
        /// Gets a copy of this instance with the specified connection options
        /// </summary>
        ///
        /// <param name="options"> the options </param>
        /// <returns> A copy of this instance with the specified connection options </returns>
        public RemoteServerDefinition WithOptions(Dictionary<RemoteServerConnectionOption, string> options)
        {
            // The copy carries only the first URL, which is the single URL of a secondary
            // definition. All other fields, including the credentials, are kept.
            return new RemoteServerDefinition(
                RemoteServerType,
                Name,
                new List<string> { ServerUrl },
                Principal,
                options,
                MissingTopicNotificationFilter,
                Connector,
                GetCredentials());
        }

        /// <summary>
        /// Gets the credentials.
        /// </summary>
        ///
        /// <returns> The credentials </returns>
        public ICredentials GetCredentials()
        {
            return credentials;
        }

        /// <summary>
        /// Creates a hash code for this instance.
        /// </summary>
        ///
        /// <returns> the hash code for this </returns>
        public override int GetHashCode()
        {
            int prime = 31;
            // Extends the base hash with the credentials, matching Equals.
            int result = base.GetHashCode();

            result = prime * result + credentials.GetHashCode();

            return result;
        }

        /// <summary>
        /// Determines whether this instance equals the supplied object.
        /// </summary>
        ///
        /// <param name="obj"> the object to check for equality </param>
        /// 
        /// <returns> true if the supplied object equals this object </returns>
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
            // Exact type match here too, and base.Equals repeats it, so a definition equals only
            // another definition.
            if (GetType() != obj.GetType())
            {
                return false;
            }
            RemoteServerDefinition other = (RemoteServerDefinition) obj;
            if (!base.Equals(other))
            {
                return false;
            }

            // Two definitions that differ only in credentials are unequal.
            if (!credentials.Equals(other.credentials))
            {
                return false;
            }
            return true;
        }
    }
}
