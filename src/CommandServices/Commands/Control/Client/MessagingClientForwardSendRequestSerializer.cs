/*
 * Converts a message aimed at one session to and from bytes and predicts its encoded size. The
 * wire order is conversation ID, session ID, path, session property map and data type name, then
 * the body as an Int32 length followed by its bytes. ReadUnchecked reads them back in that same
 * order, with the map placed before the type name, unlike the filter request layout. GetSize adds
 * the fixed ID sizes, four 4-byte slots and, for each property, 8 bytes plus the key and value
 * lengths. One property "k" mapped to "vv" therefore adds 11.
 */
using System;
using System.IO;
using System.Linq;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Session;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Conversates data to and from binary format for messaging.
    /// </summary>
    internal sealed class MessagingClientForwardSendRequestSerializer : AbstractSerializer<MessagingClientForwardSendRequest>
    {
        private readonly Conversation.Conversation.ConversationIdSerializer conversationIdSerializer;
        private readonly SessionIdSerializer sessionIdSerializer;
        private readonly IDataTypes dataTypes;

        /// <summary>
        /// Predicts message total size for buffering optimisation.
        /// </summary>
        /// <param name="value">To predict serializaed size.</param>
        /// <returns>Serialized size prediction.</returns>
        public static int GetSize(MessagingClientForwardSendRequest value) =>
            Conversation.Conversation.ConversationIdSerializer.GetSize() +
            SessionIdSerializer.GetSize() +
            (4 * 4) + // Path, DataType, Request, SessionProperties.
            value.Path.Length +
            value.DataType.TypeName.Length +
            value.Request.Length +
            value.SessionProperties.Sum(x => 8 + x.Key.Length + x.Value.Length);

        /// <summary>
        /// Initializes a new instance of the <see cref="MessagingClientForwardSendRequestSerializer" /> class.
        /// </summary>
        /// <param name="conversationIdSerializer">
        /// <see cref="Conversation.Conversation.ConversationIdSerializer" /> to objectify
        /// conversation ID bytes
        /// </param>
        /// <param name="sessionIdSerializer"><see cref="SessionIdSerializer" /> to objectify session ID bytes.</param>
        /// <param name="dataTypes"><see cref="IDataTypes" /> to get data types from type names.</param>
        public MessagingClientForwardSendRequestSerializer(
            Conversation.Conversation.ConversationIdSerializer conversationIdSerializer,
            SessionIdSerializer sessionIdSerializer,
            IDataTypes dataTypes)
        {
            this.conversationIdSerializer =
                conversationIdSerializer ?? throw new ArgumentNullException(nameof(conversationIdSerializer));
            this.sessionIdSerializer = sessionIdSerializer ?? throw new ArgumentNullException(nameof(sessionIdSerializer));
            this.dataTypes = dataTypes ?? throw new ArgumentNullException(nameof(dataTypes));
        }

        public override void Write(Stream output, MessagingClientForwardSendRequest value)
        {
            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }

            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // The request allows ConversationId to be null, and the conversation ID serializer
            // decides how a null is encoded.
            conversationIdSerializer.Write(output, value.ConversationId);
            sessionIdSerializer.Write(output, value.SessionId);
            EncodedDataCodec.WriteString(output, value.Path);
            // Properties are written before the type name, and ReadUnchecked relies on that
            // position to read the map back.
            WriteStringMap(output, value.SessionProperties);
            EncodedDataCodec.WriteString(output, value.DataType.TypeName);
            // An explicit Int32 length precedes the raw body bytes, and ReadBytes consumes both
            // together on the read side.
            EncodedDataCodec.WriteInt32(output, value.Request.Length);
            value.Request.CopyTo(output);
        }

        /// <summary>
        /// Unlike Write, this method makes no null checks and does not rewrap stream exceptions, so
        /// those reach the caller as thrown.
        /// </summary>
        protected override MessagingClientForwardSendRequest ReadUnchecked(Stream input)
        {
            var conversationId = conversationIdSerializer.Read(input);
            // The result is cast to the concrete SessionId type, so any other IInternalSessionId
            // implementation would throw InvalidCastException here.
            var sessionId = (SessionId) sessionIdSerializer.Read(input);
            var path = EncodedDataCodec.ReadString(input);
            var sessionProperties = ReadStringMap(input);
            var dataType = dataTypes.Get(EncodedDataCodec.ReadString(input));
            var data = EncodedDataCodec.ReadBytes(input);
            
            // The constructor's own null checks reject a missing session ID, path, type, body or
            // map. Only the conversation ID may be null.
            return new MessagingClientForwardSendRequest(
                sessionId,
                path,
                dataType,
                new Bytes(data, 0, data.Length),
                sessionProperties,
                conversationId);
        }
    }
}
