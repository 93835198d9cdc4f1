using System;
using System.IO;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;
using EvteNex.ClientInterface.CommandServices.SessionImpl;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Implementation of <see cref="ISerialiser{T}"/> which serialises
    /// a <see cref="MessagingClientForwardSendRequest"/> to/from an I/O
    /// stream.
    /// </summary>
    /// <since>5.5</since>
    internal sealed class MessagingClientForwardSendRequestSerialiser : AbstractSerialiser<MessagingClientForwardSendRequest>
    {
        /// <summary>
        /// The conversation ID serialiser.
        /// </summary>
        /// <since>5.5</since>
        private readonly EvteNex.ClientInterface.Conversation.Conversation.ConversationIdSerialiser conversationIdSerialiser;

        private readonly SessionIdSerialiser sessionIdSerialiser;

        /// <summary>
        /// The data types manager.
        /// </summary>
        /// <since>5.5</since>
        private readonly IDataTypes dataTypes;

        /// <summary>
        /// Constructs a MessagingClientForwardSendRequestSerialiser object with the specified sub serialisers.
        /// </summary>
        /// <param name="conversationIdSerialiser">The serialiser to serialise the context ID.</param>
        /// <param name="sessionIdSerialiser">The serialiser to serialise the session ID.</param>
        /// <param name="dataTypes">The data types manager.</param>
        /// <exception cref="ArgumentNullException">Will be thrown when one of the arguments is <c>null</c>.</exception>
        /// <since>5.5</since>
        public MessagingClientForwardSendRequestSerialiser(
            EvteNex.ClientInterface.Conversation.Conversation.ConversationIdSerialiser conversationIdSerialiser,
            SessionIdSerialiser sessionIdSerialiser,
            IDataTypes dataTypes)
        {
            this.conversationIdSerialiser = conversationIdSerialiser
                ?? throw new ArgumentNullException(nameof(conversationIdSerialiser));
            this.sessionIdSerialiser = sessionIdSerialiser
                ?? throw new ArgumentNullException(nameof(sessionIdSerialiser));
            this.dataTypes = dataTypes
                ?? throw  new ArgumentNullException(nameof(dataTypes));
        }
        
        /// <inheritdoc />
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

            // Field order is the wire layout: conversation ID, session ID, path, session
            // properties, data type name, then a length-prefixed request body. ReadUnchecked reads
            // in exactly this order, so any change must be made on both sides.
            this.conversationIdSerialiser.Write(output, value.Context);
            this.sessionIdSerialiser.Write(output, value.SessionId);
            EncodedDataCodec.WriteString(output, value.Path);
            this.WriteStringMap(output, value.SessionProperties);
            EncodedDataCodec.WriteString(output, value.DataType.TypeName);
            // The length goes first so the reader can take exactly this many bytes with ReadBytes
            // before the next message starts.
            EncodedDataCodec.WriteInt32(output, value.Request.Length);
            value.Request.CopyTo(output);
        }

        /// <inheritdoc />
        protected override MessagingClientForwardSendRequest ReadUnchecked(Stream input)
        {
            var conversationId = this.conversationIdSerialiser.Read(input);
            // The cast assumes the session ID serialiser yields an InternalSessionId. Any other
            // type fails here with an InvalidCastException.
            var sessionId = (InternalSessionId) this.sessionIdSerialiser.Read(input);
            var path = EncodedDataCodec.ReadString(input);
            var sessionProperties = this.ReadStringMap(input);
            // The type name written by Write is resolved back through the data types manager, so
            // both peers must know the same type names.
            var dataType = this.dataTypes.Get(EncodedDataCodec.ReadString(input));
            var requestData = EncodedDataCodec.ReadBytes(input);

            // The byte array is wrapped whole, from offset 0 to its full length.
            return new MessagingClientForwardSendRequest(sessionId, path, dataType, new Bytes(requestData, 0, requestData.Length), sessionProperties, conversationId);
        }
    }
}
