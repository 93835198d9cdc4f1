/*
 * Encodes a fetch request as its selector expression string followed by its conversation ID, and
 * decodes in the same order. The read and write methods must stay in step, or later fields will
 * misalign.
 */
using System;
using System.IO;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Conversation.Conversation;

namespace EvteNex.ClientInterface.Topics
{
    /// <summary>
    /// Provides serialization for requests to fetch information
    /// about topics.
    /// </summary>
    /// <remarks>
    /// INTERNAL: Will be removed in future release.
    /// </remarks>
    [Obsolete("INTERNAL: Will be removed in future release.")]
    internal sealed class ClassicFetchRequestSerializer : AbstractSerializer<ClassicFetchRequest>
    {
        private readonly ConversationIdSerializer conversationIdSerializer;

        public ClassicFetchRequestSerializer(ConversationIdSerializer conversationIdSerializer)
        {
            this.conversationIdSerializer = conversationIdSerializer;
        }

        /// <summary>
        /// Builds the result through the ClassicFetchRequest constructor, so if either read yields
        /// null the constructor throws ArgumentNullException.
        /// </summary>
        protected override ClassicFetchRequest ReadUnchecked(Stream input)
        {
            var selectorExpression = EncodedDataCodec.ReadString(input);
            var conversationId = conversationIdSerializer.Read(input);
            return new ClassicFetchRequest(selectorExpression, conversationId);
        }

        public override void Write(Stream output, ClassicFetchRequest value)
        {
            EncodedDataCodec.WriteString(output, value.SelectorExpression);
            conversationIdSerializer.Write(output, value.ConversationId);
        }
    }
}
