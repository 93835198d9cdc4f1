using System;
using System.IO;
using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;
using EvteNex.ClientInterface.CommandServices.SessionImpl;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Implementation of <see cref="ISerialiser{T}"/> which serialises
    /// a <see cref="MessagingClientSendRequest"/> to/from an I/O
    /// stream.
    /// </summary>
    /// <since>5.5</since>
    internal class MessagingClientSendRequestSerialiser : AbstractSerialiser<MessagingClientSendRequest>
    {
        private readonly SessionIdSerialiser sessionIdSerialiser;

        /// <summary>
        /// The data types manager.
        /// </summary>
        /// <since>5.5</since>
        private readonly IDataTypes dataTypes;

        /// <summary>
        /// Constructs a MessagingClientSendRequestSerialiser object with the specified sub serialisers.
        /// </summary>
        /// <param name="sessionIdSerialiser">The serialiser to serialise the session ID.</param>
        /// <param name="dataTypes">The data types manager.</param>
        /// <exception cref="ArgumentNullException">Will be thrown when one of the arguments is <c>null</c>.</exception>
        /// <since>5.5</since>
        public MessagingClientSendRequestSerialiser(
            SessionIdSerialiser sessionIdSerialiser,
            IDataTypes dataTypes)
        {
            this.sessionIdSerialiser = sessionIdSerialiser
                                       ?? throw new ArgumentNullException(nameof(sessionIdSerialiser));
            this.dataTypes = dataTypes
                             ?? throw new ArgumentNullException(nameof(dataTypes));
        }

        /// <inheritdoc />
        public override void Write(Stream output, MessagingClientSendRequest value)
        {
            // Unlike the other send serialisers, Write has no null checks, so a null value or
            // property fails on first use. Layout: session ID, path, data type name,
            // length-prefixed request.
            this.sessionIdSerialiser.Write(output, value.SessionId);
            EncodedDataCodec.WriteString(output, value.Path);
            EncodedDataCodec.WriteString(output, value.DataType.TypeName);
            EncodedDataCodec.WriteInt32(output, value.Request.Length);
            value.Request.CopyTo(output);
        }

        /// <inheritdoc />
        protected override MessagingClientSendRequest ReadUnchecked(Stream input)
        {
            // The path written by Write is read back here as the topic path. The fields are read
            // in the same order they were written.
            var sessionId = this.sessionIdSerialiser.Read(input);
            var topicPath = EncodedDataCodec.ReadString(input);
            var dataType = this.dataTypes.Get(EncodedDataCodec.ReadString(input));
            var requestData = EncodedDataCodec.ReadBytes(input);

            return new MessagingClientSendRequest(sessionId, topicPath, dataType, new Bytes(requestData, 0, requestData.Length));
        }
    }
}
