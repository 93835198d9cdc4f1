using System;
using System.IO;
using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Implementation of <see cref="ISerialiser{T}"/> which serialises
    /// a <see cref="MessagingClientFilterSendRequest"/> to/from an I/O
    /// stream.
    /// </summary>
    /// <since>5.5</since>
    internal sealed class MessagingClientFilterSendRequestSerialiser : AbstractSerialiser<MessagingClientFilterSendRequest>
    {
        /// <summary>
        /// The conversation ID serialiser.
        /// </summary>
        /// <since>5.5</since>
        private readonly EvteNex.ClientInterface.Conversation.Conversation.ConversationIdSerialiser conversationIdSerialiser;

        /// <summary>
        /// The data types manager.
        /// </summary>
        /// <since>5.5</since>
        private readonly IDataTypes dataTypes;

        /// <summary>
        /// Constructs a MessagingClientFilterSendRequestSerialiser object with the specified sub serialisers.
        /// </summary>
        /// <param name="conversationIdSerialiser">The serialiser to serialise the context ID.</param>
        /// <param name="dataTypes">The data types manager.</param>
        /// <exception cref="ArgumentNullException">Will be thrown when one of the arguments is <c>null</c>.</exception>
        /// <since>5.5</since>
        public MessagingClientFilterSendRequestSerialiser(
            EvteNex.ClientInterface.Conversation.Conversation.ConversationIdSerialiser conversationIdSerialiser,
            IDataTypes dataTypes)
        {
            this.conversationIdSerialiser = conversationIdSerialiser
                                            ?? throw new ArgumentNullException(nameof(conversationIdSerialiser));
            this.dataTypes = dataTypes
                             ?? throw new ArgumentNullException(nameof(dataTypes));
        }

        /// <inheritdoc />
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

            // Wire layout: conversation ID, filter, path, data type name, length-prefixed request.
            // ReadUnchecked must read the fields in the same order.
            this.conversationIdSerialiser.Write(output, value.ConversationId);
            EncodedDataCodec.WriteString(output, value.Filter);
            EncodedDataCodec.WriteString(output, value.Path);
            EncodedDataCodec.WriteString(output, value.DataType.TypeName);
            // The length prefix is the byte count of the request. The reader relies on it to know
            // where the body ends.
            EncodedDataCodec.WriteInt32(output, value.Request.Length);
            value.Request.CopyTo(output);
        }

        /// <inheritdoc />
        protected override MessagingClientFilterSendRequest ReadUnchecked(Stream input)
        {
            // This null check runs in the read path as well, so a null stream fails before any
            // sub-serialiser is called.
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            var conversationId = this.conversationIdSerialiser.Read(input);
            var filter = EncodedDataCodec.ReadString(input);
            var path = EncodedDataCodec.ReadString(input);
            // The type is looked up by the name written in Write, so an unknown name is resolved
            // by the data types manager, not here.
            var dataType = this.dataTypes.Get(EncodedDataCodec.ReadString(input));
            var requestData = EncodedDataCodec.ReadBytes(input);

            return new MessagingClientFilterSendRequest(conversationId, filter, path, dataType, new Bytes(requestData, 0, requestData.Length));
        }
    }
}
