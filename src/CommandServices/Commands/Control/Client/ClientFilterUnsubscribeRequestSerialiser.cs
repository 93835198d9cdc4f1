namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    using EvteNex.ClientInterface.CommandServices.Serialisers;

    /// <summary>
    /// Serialiser for an client filter unsubscribe request.
    /// </summary>
    internal class ClientFilterUnsubscribeRequestSerialiser
        : AbstractClientFilterRequestSerialiser<ClientFilterUnsubscribeRequest>
    {
        /// <inheritdoc/>
        public ClientFilterUnsubscribeRequestSerialiser(
            TopicSelectorSerialiser topicSelectorSerialiser)
            : base(topicSelectorSerialiser)
        {
        }
    }
}
