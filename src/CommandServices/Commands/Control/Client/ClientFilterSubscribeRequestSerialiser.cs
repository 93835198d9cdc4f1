namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    using EvteNex.ClientInterface.CommandServices.Serialisers;

    /// <summary>
    /// Serialiser for an client filter subscribe request.
    /// </summary>
    internal class ClientFilterSubscribeRequestSerialiser
        : AbstractClientFilterRequestSerialiser<ClientFilterSubscribeRequest>
    {
        /// <inheritdoc/>
        public ClientFilterSubscribeRequestSerialiser(
            TopicSelectorSerialiser topicSelectorSerialiser)
            : base(topicSelectorSerialiser)
        {
        }
    }
}
