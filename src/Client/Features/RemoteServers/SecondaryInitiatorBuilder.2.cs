/*
 * Builds secondary-initiator definitions from the settings held by the SecondaryBuilder base.
 */
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.Client.Features.RemoteServers
{
    public class SecondaryInitiatorBuilder : SecondaryBuilder<ISecondaryInitiatorBuilder>, ISecondaryInitiatorBuilder
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="topicSelectors">Topic Selectors</param>
        public SecondaryInitiatorBuilder(ITopicSelectors topicSelectors)
            : base(RemoteServerType.SECONDARY_INITIATOR, topicSelectors)
        {
        }

        /// <inheritdoc/>
        public ISecondaryInitiator Build(string name, string url)
        {
            // Unlike the acceptor, the target must pass ValidateUrl as a ws or wss URL; the name
            // is checked first, so a bad name is reported before a bad URL.
            return RemoteServerDefinition.CreateSecondaryDefinition(RemoteServerType.SECONDARY_INITIATOR,
                ValidateName(name), ValidateUrl(url), GetPrincipal(), GetConnectionOptions(), GetMissingTopicNotificationFilter(), GetCredentials());
        }
    }
}
