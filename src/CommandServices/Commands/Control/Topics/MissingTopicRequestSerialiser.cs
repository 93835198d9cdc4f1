using System.IO;
using EvteNex.ClientInterface.CommandServices.Serialisers;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    using TopicSelectors;
    using Conversation;
    using ClientInterface.CommandServices.SessionImpl;
    using DiffusionCore.Serialisation;
    
    /// <summary>
    /// Serialiser for <see cref="MissingTopicRequest"/>s.
    /// </summary>
    internal class MissingTopicRequestSerialiser :
        AbstractSerialiser<MissingTopicRequest>
    {
        /// <summary>
        /// Serialiser used to serialise and deserialise session IDs.
        /// </summary>
        private readonly SessionIdSerialiser theSessionIdSerialiser;

        /// <summary>
        /// Serialiser used to serialise and deserialise conversation IDs.
        /// </summary>
        private readonly EvteNex.ClientInterface.Conversation.Conversation.ConversationIdSerialiser theConversationIdSerialiser;

        /// <summary>
        /// A topic selector serialiser.
        /// </summary>
        private readonly TopicSelectorSerialiser theTopicSelectorSerialiser;

        /// <summary>
        /// Construct an instance of <see cref="MissingTopicRequestSerialiser"/>.
        /// </summary>
        /// <param name="sessionIdSerialiser">
        /// Serialiser used to serialiser and deserialiser session IDs.
        /// </param>
        /// <param name="conversationIdSerialiser">
        /// Serialiser used to serialiser and deserialiser conversation IDs.
        /// </param>
        /// <param name="topicSelectorSerialiser">
        /// A topic selector serialiser.
        /// </param>
        public MissingTopicRequestSerialiser(SessionIdSerialiser sessionIdSerialiser,
            EvteNex.ClientInterface.Conversation.Conversation.ConversationIdSerialiser conversationIdSerialiser,
            TopicSelectorSerialiser topicSelectorSerialiser)
        {
            theSessionIdSerialiser = sessionIdSerialiser;
            theConversationIdSerialiser = conversationIdSerialiser;
            theTopicSelectorSerialiser = topicSelectorSerialiser;
        }

        /// <inheritdoc />
        public override void Write(Stream output, MissingTopicRequest value)
        {
            // Wire order is session ID, selector, then conversation ID; ReadUnchecked follows it.
            theSessionIdSerialiser.Write(output, value.SessionId);
            theTopicSelectorSerialiser.Write(output, value.TopicSelector);
            theConversationIdSerialiser.Write(output, value.Context);
        }

        /// <inheritdoc />
        protected override MissingTopicRequest ReadUnchecked(Stream input)
        {
            // Each nested serialiser consumes only its own field, so changing the sequence on one
            // side alone breaks decoding.
            var sessionId = theSessionIdSerialiser.Read(input);
            var selector = theTopicSelectorSerialiser.Read(input);
            var conversationId = theConversationIdSerialiser.Read(input);

            return new MissingTopicRequest(sessionId, selector, conversationId);
        }
    }
}
