/*
 * Builds secondary-acceptor definitions. Principal, credentials, connection options and the
 * missing-topic filter come from the SecondaryBuilder base, which rejects RECONNECTION_TIMEOUT,
 * RETRY_DELAY and RECOVERY_BUFFER_SIZE options for this server type.
 */
using System;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.Client.Features.RemoteServers
{
    /// <summary>
    /// An implementation of a SecondaryAcceptorBuilder.
    /// </summary>
    public class SecondaryAcceptorBuilder : SecondaryBuilder<ISecondaryAcceptorBuilder>, ISecondaryAcceptorBuilder
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="topicSelectors">Topic Selectors</param>
        public SecondaryAcceptorBuilder(ITopicSelectors topicSelectors)
            : base(RemoteServerType.SECONDARY_ACCEPTOR, topicSelectors)
        {
        }

        /// <inheritdoc/>
        public ISecondaryAcceptor Build(string name, string primaryHostName)
        {
            // The host name is only null-checked and trimmed, not parsed as a URL, and it becomes
            // the single entry of the definition's Urls. GetConnectionOptions copies the builder's
            // options, so later builder calls do not alter the result.
            if (primaryHostName == null)
            {
                throw new ArgumentNullException("primaryHostName", "primaryHostName is null");
            }

            return RemoteServerDefinition.CreateSecondaryDefinition(RemoteServerType.SECONDARY_ACCEPTOR,
                ValidateName(name), primaryHostName.Trim(), GetPrincipal(), GetConnectionOptions(), GetMissingTopicNotificationFilter(), GetCredentials());
        }
    }
}
