/*
 * Encodes a conversation identifier as its 64-bit Id and decodes it back into a new ConversationId
 * holding that value.
 */
using System;
using System.IO;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Conversation.Conversation
{
    class ConversationIdSerializer : AbstractSerializer<ConversationId>
    {
        /// <summary>
        /// Reports a fixed size of 8 that does not depend on any particular identifier.
        /// </summary>
        public static int GetSize()
        {
            return 8;
        }

        protected override ConversationId ReadUnchecked(Stream input)
        {
            return new ConversationId(EncodedDataCodec.ReadInt64(input));
        }

        public override void Write(Stream output, ConversationId value)
        {
            // A null identifier is rejected before anything is written to the stream.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            EncodedDataCodec.WriteInt64(output, value.Id);
        }
    }
}
