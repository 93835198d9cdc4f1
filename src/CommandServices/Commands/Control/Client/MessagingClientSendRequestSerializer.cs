using System;
using System.IO;
using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Conversates data to and from binary format for messaging.
    /// Client -> Server.
    /// </summary>
    internal class MessagingClientSendRequestSerializer : AbstractSerializer<MessagingClientSendRequest>
    {
        private readonly Session.SessionIdSerializer sessionIdSerializer;
        private readonly IDataTypes dataTypes;

        /// <summary>
        /// Predicts the serialized message size.
        /// </summary>
        /// <param name="value"><see cref="MessagingClientSendRequest" /> unit to predict its size.</param>
        /// <returns>Serialized size in bytes.</returns>
        public static int GetSize(MessagingClientSendRequest value)
        {
            return
                Session.SessionIdSerializer.GetSize() +
                (4 * 3) + // Path, DataType, Request, 
                value.Path.Length + value.DataType.TypeName.Length + value.Request.Length;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessagingClientSendRequestSerializer" /> class.
        /// </summary>
        /// <param name="sessionIdSerializer"><see cref="Session.SessionIdSerializer" /> to objectify session ID bytes.</param>
        /// <param name="dataTypes"><see cref="IDataTypes" /> to get data types from type names.</param>
        public MessagingClientSendRequestSerializer(Session.SessionIdSerializer sessionIdSerializer, IDataTypes dataTypes)
        {
            this.sessionIdSerializer = sessionIdSerializer ?? throw new ArgumentNullException(nameof(sessionIdSerializer));
            this.dataTypes = dataTypes ?? throw new ArgumentNullException(nameof(dataTypes));
        }

        public override void Write(Stream output, MessagingClientSendRequest value)
        {
            // Unlike the other request serializers, this does no null checks on output or value.
            // The order must match ReadUnchecked: session ID, path, type name, length-prefixed
            // body.
            sessionIdSerializer.Write(output, value.SessionId);
            EncodedDataCodec.WriteString(output, value.Path);
            EncodedDataCodec.WriteString(output, value.DataType.TypeName);
            EncodedDataCodec.WriteInt32(output, value.Request.Length);
            value.Request.CopyTo(output);
        }

        protected override MessagingClientSendRequest ReadUnchecked(Stream input)
        {
            var sessionId = sessionIdSerializer.Read(input);
            var path = EncodedDataCodec.ReadString(input);
            var dataType = dataTypes.Get(EncodedDataCodec.ReadString(input));
            var data = EncodedDataCodec.ReadBytes(input);

            // The body is wrapped over the whole array that was read.
            return new MessagingClientSendRequest(sessionId, path, dataType, new Bytes(data, 0, data.Length));
        }
    }
}
