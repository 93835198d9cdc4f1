using System.IO;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Messaging.Service
{
    /// <summary>
    ///     Represents a service message.
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         The data holds a serialized representation of a service request, response, or error
    ///         message.
    ///     </para>
    ///     <para>
    ///         This class is immutable and thread-safe.
    ///     </para>
    /// </remarks>
    internal sealed class ServiceMessage : IMessage
    {
        /// <summary>
        ///     Parses data as a service request message.
        /// </summary>
        /// <param name="source">
        ///     The serialized message to parse.
        /// </param>
        /// <returns>
        ///     An instance of this class isolating the state data.
        /// </returns>
        public static ServiceMessage ParseRequest(ByteBuffer source)
        {
            // Parsing must be done mostly lazily to avoid consuming too much composite
            // buffer space.
            return new ServiceMessage(MessageType.SERVICE_REQUEST, Bytes.FromByteBuffer(source));
        }

        /// <summary>
        ///     Parses data as a service response message.
        /// </summary>
        /// <param name="source">
        ///     The serialized message to parse.
        /// </param>
        /// <returns>
        ///     An instance of this class isolating the state data.
        /// </returns>
        public static ServiceMessage ParseResponse(ByteBuffer source)
        {
            // Parsing must be done mostly lazily to avoid consuming too much composite
            // buffer space.
            return new ServiceMessage(MessageType.SERVICE_RESPONSE, Bytes.FromByteBuffer(source));
        }

        /// <summary>
        ///     Parses data as a service error message.
        /// </summary>
        /// <param name="source">
        ///     The serialized message to parse.
        /// </param>
        /// <returns>
        ///     An instance of this class isolating the state data.
        /// </returns>
        public static ServiceMessage ParseError(ByteBuffer source)
        {
            // Parsing must be done mostly lazily to avoid consuming too much composite
            // buffer space.
            return new ServiceMessage(MessageType.SERVICE_ERROR, Bytes.FromByteBuffer(source));
        }

        /// <summary>
        ///     Create a service request message from the serialized form of the service ID,
        ///     conversation ID and request object.
        /// </summary>
        /// <param name="serviceId">
        ///     The serviceId of the service targeted by this request.
        /// </param>
        /// <param name="conversationId">
        ///     The conversation ID.
        /// </param>
        /// <param name="requestSerializer">
        ///     The request serializer.
        /// </param>
        /// <param name="request">
        ///     The request to serialize.
        /// </param>
        /// <returns>
        ///     An instance of this class isolating the state data.
        /// </returns>
        public static ServiceMessage CreateRequest(
            int serviceId,
            ConversationId conversationId,
            ISerializer requestSerializer,
            object request)
        {
            // Set default stream size, and add the additional size that a request object can specify.
            int streamSize = 1024;
            // A request that reports its own size enlarges the initial capacity. For example, 500
            // gives 1524 bytes.
            if (request is IRequest iRequest)
            {
                streamSize += iRequest.GetSize();
            }

            using (var stream = new MemoryStream(streamSize))
            {
                try
                {
                    // Wire order is service ID, then conversation ID, then the request body. A
                    // reader has to consume them in the same order.
                    EncodedDataCodec.WriteInt32(stream, serviceId);
                    EncodedDataCodec.WriteInt64(stream, conversationId.Id);
                    requestSerializer.Write(stream, request);
                    // Rewinds the stream so the bytes are copied from the start.
                    stream.Position = 0;
                }
                catch (IOException cause)
                {
                    // Only IO failures are wrapped; other exceptions from the serializer propagate
                    // unchanged.
                    throw new ServiceException("Failed to serialize service request.", cause);
                }

                return new ServiceMessage(MessageType.SERVICE_REQUEST, Bytes.FromMemoryStream(stream));
            }
        }

        /// <summary>
        ///     Create a service response message from the serialized form of the conversation
        ///     ID and response object.
        /// </summary>
        /// <param name="conversationId">
        ///     The conversation ID.
        /// </param>
        /// <param name="responseSerializer">
        ///     The response serializer.
        /// </param>
        /// <param name="response">
        ///     The response to serialize.
        /// </param>
        /// <returns>
        ///     An instance of this class isolating the state data.
        /// </returns>
        public static ServiceMessage CreateResponse(
            ConversationId conversationId,
            ISerializer responseSerializer,
            object response)
        {
            // Set default stream size, and add the additional size that a request object can specify.
            int streamSize = 1024;
            if (response is IRequest iResponse)
            {
                streamSize += iResponse.GetSize();
            }

            // The stream starts at the default capacity and grows as needed.
            using (var stream = new MemoryStream())
            {
                try
                {
                    // A response carries no service ID; the conversation ID comes first, then the
                    // body.
                    EncodedDataCodec.WriteInt64(stream, conversationId.Id);
                    responseSerializer.Write(stream, response);
                    stream.Position = 0;
                }
                catch (IOException cause)
                {
                    throw new ServiceException("Failed to serialize response message.", cause);
                }

                return new ServiceMessage(MessageType.SERVICE_RESPONSE, Bytes.FromMemoryStream(stream));
            }
        }

        /// <summary>
        ///     Creates a service error message from the serialized form of the conversation
        ///     ID, error reason and description.
        /// </summary>
        /// <param name="conversationId">
        ///     The conversation ID.
        /// </param>
        /// <param name="errorReason">
        ///     The error reason.
        /// </param>
        /// <param name="description">
        ///     The error message.
        /// </param>
        /// <returns>
        ///     An instance of this class isolating the state data.
        /// </returns>
        public static ServiceMessage CreateError(
            ConversationId conversationId,
            ErrorReason errorReason,
            string description)
        {
            using (var stream = new MemoryStream(1024))
            {
                try 
                {
                    // Wire order is conversation ID, description, then reason code. The
                    // description is written before the code.
                    EncodedDataCodec.WriteInt64(stream, conversationId.Id);
                    EncodedDataCodec.WriteString(stream, description);
                    EncodedDataCodec.WriteInt32(stream, errorReason.ReasonCode);
                    stream.Position = 0;
                }
                catch (IOException cause)
                {
                    throw new ServiceException("Failed to serialize service error message.", cause);
                }

                return new ServiceMessage(MessageType.SERVICE_ERROR, Bytes.FromMemoryStream(stream));
            }
        }

        /// <summary>
        ///     The actual message type.
        /// </summary>
        public MessageType Type { get; private set; }

        /// <inheritdoc />
        public int Size { get { return Body.Length; } }

        /// <summary>
        ///     The serialized from of the message.
        /// </summary>
        /// <value>
        ///     Read-only.
        /// </value>
        public IInternalBytes Body { get; private set; }

        /// <summary>
        ///     Constructs a new service message instance.
        /// </summary>
        /// <param name="type">
        ///     The type of message, i.e request, response or error.
        /// </param>
        /// <param name="data">
        ///     The serialized message.
        /// </param>
        private ServiceMessage(MessageType type, IInternalBytes data)
        {
            Type = type;
            Body = data;
        }

        /// <inheritdoc />
        public void Write(Stream outputStream)
        {
            // The type byte goes first, with no encoding bits, followed by the body as it is.
            outputStream.WriteByte(this.Type.ToByte());
            Body.CopyTo(outputStream);
        }
    }
}
