/*
 * Writes a topic event registration request as its topic path followed by its conversation id, and
 * reads it back in that order.
 */
using System.IO;
using EvteNex.ClientInterface.Conversation;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// A serialiser for <see cref="TopicEventRegistrationRequest"/>.
    /// </summary>
    internal class TopicEventRegistrationRequestSerialiser : AbstractSerialiser<TopicEventRegistrationRequest>
    {
        /// <inheritdoc></inheritdoc>
        public override void Write(Stream output, TopicEventRegistrationRequest value)
        {
            EncodedDataCodec.WriteString(output, value.TopicPath);
            theConversationIdSerialiser.Write(output, value.ConversationId);
        }

        /// <inheritdoc></inheritdoc>
        protected override TopicEventRegistrationRequest ReadUnchecked(Stream input)
        {
            var topicPath = EncodedDataCodec.ReadString(input);
            // The path is read into a local first because the constructor takes the id before the
            // path. Reading both inside the argument list in constructor order would swap the
            // fields on the stream.
            return new TopicEventRegistrationRequest(theConversationIdSerialiser.Read(input), topicPath);
        }

        /// <summary>
        /// Supplied by the constructor below and used for the id in both directions.
        /// </summary>
        private readonly Conversation.Conversation.ConversationIdSerialiser theConversationIdSerialiser;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="conversationIdSerialiser">A serialiser for a conversation identifier.</param>
        public TopicEventRegistrationRequestSerialiser(Conversation.Conversation.ConversationIdSerialiser conversationIdSerialiser)
        {
            theConversationIdSerialiser = conversationIdSerialiser;
        }
    }
}
