using System;
using EvteNex.ClientInterface.Client.Features.Control.Clients;

namespace EvteNex.ClientInterface.Client.Features.RemoteServers
{
    /// <summary>
    /// Client interface to a secondary acceptor builder.
    /// </summary>
    public class SecondaryAcceptorBuilder :
        SecondaryBuilder<ISecondaryAcceptorBuilder>, ISecondaryAcceptorBuilder
    {
        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        /// <param name="topicSelectors"> The <see cref="EvteNex.ClientInterface.Client.Topics.ITopicSelectors"/>. Must not be null </param>
        public SecondaryAcceptorBuilder(EvteNex.ClientInterface.Client.Topics.ITopicSelectors topicSelectors)
            : base(RemoteServerType.SECONDARY_ACCEPTOR, topicSelectors)
        {
        }

        /// <summary>
        /// Build a secondary acceptor.
        /// </summary>
        ///
        /// <param name="name"> The name of the remote server </param>
        /// <param name="primaryHostName"> The host name of the primary </param>
        ///
        /// <returns> The new secondary acceptor </returns>
        public ISecondaryAcceptor Build(
            string name,
            string primaryHostName)
        {
            // The host name is only null-checked and trimmed, not validated as a URL. An
            // all-whitespace value becomes the empty string.
            if (primaryHostName == null)
            {
                throw new System.ArgumentNullException(nameof(primaryHostName), "primaryHostName is null");
            }

            // The host name is stored as the single URL entry, which PrimaryHostName later reads
            // back. An invalid name throws before anything is built.
            return RemoteServerDefinition.CreateSecondaryDefinition(
                RemoteServerType.SECONDARY_ACCEPTOR,
                ValidateName(name),
                primaryHostName.Trim(),
                GetPrincipal(),
                GetConnectionOptions(),
                GetMissingTopicNotificationFilter(),
                GetCredentials());
        }
    }
}
