/*
 * Writes a subscription request as its session id followed by its topic selector and reads it back
 * in that order. Each field goes to the serialiser given at construction.
 */
using System.IO;
using EvteNex.ClientInterface.CommandServices.Serialisers;
using EvteNex.ClientInterface.CommandServices.SessionImpl;
using EvteNex.DiffusionCore.Serialisation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Subscription
{
    /// <summary>
    /// Serialiser class for Subscribe/Unsubscribe requests.
    /// </summary>
    internal class SubscriptionRequestSerialiser : AbstractSerialiser<SubscriptionRequest>
    {
        private readonly SessionIdSerialiser theSessionIdSerialiser;

        private readonly TopicSelectorSerialiser theTopicSelectorSerialiser;

        /// <summary>
        /// Creates a SubscribeRequestSerialiser.
        /// </summary>
        /// <param name="idSerialiser">Session identifier serialiser.</param>
        /// <param name="selectorSerialiser">Subscription selector serialiser.</param>
        public SubscriptionRequestSerialiser(SessionIdSerialiser idSerialiser,
            TopicSelectorSerialiser selectorSerialiser)
        {
            theSessionIdSerialiser = idSerialiser;
            theTopicSelectorSerialiser = selectorSerialiser;
        }

        /// <inheritdoc></inheritdoc>
        public override void Write(Stream output, SubscriptionRequest value)
        {
            // Only the session id and selector go on the wire, and the request's context
            // conversation id is not written.
            theSessionIdSerialiser.Write(output, value.SessionId);
            theTopicSelectorSerialiser.Write(output, value.TopicSelector);
        }

        /// <inheritdoc></inheritdoc>
        protected override SubscriptionRequest ReadUnchecked(Stream input)
        {
            // The read order must mirror Write: session id first, then selector.
            var id = theSessionIdSerialiser.Read(input);
            var selector = theTopicSelectorSerialiser.Read(input);

            // The two-argument constructor leaves the context null, since none was read from the
            // stream.
            return new SubscriptionRequest(id, selector);
        }
    }
}
