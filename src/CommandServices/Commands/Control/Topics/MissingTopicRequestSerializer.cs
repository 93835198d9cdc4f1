/*
 * Writes a MissingTopicRequest as four fields in order: its selector string, its session property
 * map, its list of server names, and its conversation id. Reading takes the same four fields back
 * in that order to rebuild the request. Each field is read from where the previous one ended, so
 * the read order must mirror the write order exactly.
 */
using System.IO;
using System.Linq;
using EvteNex.ClientInterface.CommandServices.Serializers;
using EvteNex.ClientInterface.Conversation;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;
using EvteNex.ClientInterface.Conversation.Conversation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// Serializer for <see cref="MissingTopicRequest"/> class.
    /// </summary>
    internal class MissingTopicRequestSerializer : AbstractSerializer<MissingTopicRequest>
    {
        /// <summary>
        /// Handles the conversation id, which is the last field in both directions.
        /// </summary>
        private readonly ConversationIdSerializer theConversationIdSerializer;

        /// <summary>
        /// Standard constructor.
        /// </summary>
        /// <param name="conversationIdSerializer">ConversationIdSerializer.</param>
        public MissingTopicRequestSerializer(ConversationIdSerializer conversationIdSerializer)
        {
            theConversationIdSerializer = conversationIdSerializer;
        }

        /// <see cref="AbstractSerializer.Write(Stream, object)"/>
        public override void Write(Stream output, MissingTopicRequest value)
        {
            EncodedDataCodec.WriteString(output, value.Selector);
            WriteStringMap(output, value.SessionProperties);
            // Each server name is written by a string serializer, while the reader decodes the
            // names with ReadString.
            this.WriteCollection(output, new CommandSerializers.StringSerializer(), value.Servers);
            theConversationIdSerializer.Write(output, value.ConversationId);
        }

        /// <see cref="AbstractSerializer.ReadUnchecked(Stream)"/>
        protected override MissingTopicRequest ReadUnchecked(Stream input)
        {
            var selector = EncodedDataCodec.ReadString(input);
            var properties = ReadStringMap(input);
            // ToList turns the sequence that was read into the List<string> that the request
            // constructor takes.
            var servers = this.ReadCollection<string>(input, EncodedDataCodec.ReadString).ToList();
            var conversation = theConversationIdSerializer.Read(input);

            return new MissingTopicRequest(selector, properties, servers, conversation);
        }
    }
}
