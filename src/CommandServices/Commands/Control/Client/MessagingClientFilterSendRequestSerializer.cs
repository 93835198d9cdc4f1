/*
 * Converts a filter-targeted message request to and from bytes and predicts its encoded size.
 * Write emits the conversation ID, the filter, the path and the data type name, then the body as
 * an Int32 length followed by its bytes. ReadUnchecked consumes the same fields in the same order
 * and resolves the data type from its name through IDataTypes. The two collaborators are fixed at
 * construction and used by every call.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Conversates data to and from binary format for messaging.
    /// Client -> Server.
    /// </summary>
    internal sealed class MessagingClientFilterSendRequestSerializer : AbstractSerializer<MessagingClientFilterSendRequest>
    {
        private readonly Conversation.Conversation.ConversationIdSerializer conversationIdSerializer;
        private readonly IDataTypes dataTypes;

        /// <summary>
        /// Predicts the serialized message size.
        /// </summary>
        /// <param name="value"><see cref="MessagingClientFilterSendRequest" /> command to predict.</param>
        /// <returns>Number of bytes this message will take after serialzation.</returns>
        public static int GetSize(MessagingClientFilterSendRequest value)
        {
            // The estimate is the conversation ID size, plus four 4-byte slots, plus the raw
            // lengths. For a 2-character filter, a 3-character path, a 4-character type name and a
            // 10-byte body, that is the ID size plus 16 plus 19. String lengths are counted in
            // characters.
            return Conversation.Conversation.ConversationIdSerializer.GetSize()
                   + (4 * 4)
                   + value.Filter.Length
                   + value.Path.Length
                   + value.DataType.TypeName.Length
                   + value.Request.Length;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessagingClientFilterSendRequestSerializer" /> class.
        /// </summary>
        /// <param name="conversationIdSerializer">
        /// <see cref="Conversation.Conversation.ConversationIdSerializer" /> to objectify
        /// conversation ID bytes.
        /// </param>
        /// <param name="dataTypes"><see cref="IDataTypes" /> to get data types from type names</param>
        public MessagingClientFilterSendRequestSerializer(Conversation.Conversation.ConversationIdSerializer conversationIdSerializer, IDataTypes dataTypes)
        {
            this.conversationIdSerializer =
                conversationIdSerializer ?? throw new ArgumentNullException(nameof(conversationIdSerializer));
            this.dataTypes = dataTypes ?? throw new ArgumentNullException(nameof(dataTypes));
        }

        public override void Write(Stream output, MessagingClientFilterSendRequest value)
        {
            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }

            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // ReadUnchecked reads these fields back by position alone, so any change to this order
            // must be matched there.
            conversationIdSerializer.Write(output, value.ConversationId);
            EncodedDataCodec.WriteString(output, value.Filter);
            EncodedDataCodec.WriteString(output, value.Path);
            EncodedDataCodec.WriteString(output, value.DataType.TypeName);
            // The body length goes out as an explicit Int32 before the raw bytes, and the read
            // side takes both through a single ReadBytes call.
            EncodedDataCodec.WriteInt32(output, value.Request.Length);
            value.Request.CopyTo(output);
        }

        protected override MessagingClientFilterSendRequest ReadUnchecked(Stream input)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            ConversationId conversationId;
            string filter;
            string path;
            IDataType dataType;
            byte[] data;

            try
            {
                conversationId = conversationIdSerializer.Read(input);
                filter = EncodedDataCodec.ReadString(input);
                path = EncodedDataCodec.ReadString(input);
                // The type name is turned straight back into an IDataType, so the rebuilt request
                // holds the resolved type rather than the name.
                dataType = dataTypes.Get(EncodedDataCodec.ReadString(input));
                data = EncodedDataCodec.ReadBytes(input);
            }
            catch (NotSupportedException e)
            {
                // Stream errors are rewrapped here: a stream that cannot be read becomes an
                // ArgumentException, and a disposed one becomes an IOException.
                throw new ArgumentException("The input stream does not support reading.", e);
            }
            catch (ObjectDisposedException e)
            {
                throw new IOException("The input stream is closed.", e);
            }

            // The whole array is wrapped, starting at offset 0 and running for its full length.
            return new MessagingClientFilterSendRequest(conversationId, filter, path, dataType,
                new Bytes(data, 0, data.Length));
        }
    }
}
