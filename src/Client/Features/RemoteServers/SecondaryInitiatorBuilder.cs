using EvteNex.ClientInterface.Client.Features.Control.Clients;

namespace EvteNex.ClientInterface.Client.Features.RemoteServers
{
    /// <summary>
    /// Client interface to a secondary initiator builder.
    /// </summary>
    public class SecondaryInitiatorBuilder :
        SecondaryBuilder<ISecondaryInitiatorBuilder>, ISecondaryInitiatorBuilder
    {
        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public SecondaryInitiatorBuilder(EvteNex.ClientInterface.Client.Topics.ITopicSelectors topicSelectors)
            : base(RemoteServerType.SECONDARY_INITIATOR, topicSelectors)
        {
        }

        /// <summary>
        /// Build a secondary initiator.
        /// </summary>
        ///
        /// <param name="name"> The name of the remote server </param>
        /// <param name="url"> The Diffusion URL </param>
        ///
        /// <returns> The secondary initiator </returns>
        public ISecondaryInitiator Build(
            string name,
            string url)
        {
            // Arguments are evaluated left to right, so a bad name is reported before a bad URL.
            // The validated URL becomes the single URL entry, which ServerUrl reads back.
            return RemoteServerDefinition.CreateSecondaryDefinition(
                RemoteServerType.SECONDARY_INITIATOR,
                ValidateName(name),
                ValidateUrl(url),
                GetPrincipal(),
                GetConnectionOptions(),
                GetMissingTopicNotificationFilter(),
                GetCredentials());
        }
    }
}
