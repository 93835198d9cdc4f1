/*
 * Encodes a conversation id as its 64-bit Id value and reads it back into a new ConversationId.
 */
using System;
using System.IO;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.Conversation.Conversation
{
    /// <summary>
    /// A serialiser for ConversationId.
    /// </summary>
    internal class ConversationIdSerialiser : AbstractSerialiser<ConversationId>
    {
        protected override ConversationId ReadUnchecked(Stream input)
        {
            // Each read creates a new instance from the eight-byte value.
            return new ConversationId(EncodedDataCodec.ReadInt64(input));
        }

        public override void Write(
            Stream output,
            ConversationId value)
        {
            // A null conversation id cannot be written; Write throws instead of emitting any value
            // for it.
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            EncodedDataCodec.WriteInt64(output, value.Id);
        }
    }
}
