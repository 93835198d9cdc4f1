/*
 * Carries service traffic between one session and its connection. Outgoing requests, responses and
 * errors are built into ServiceMessages and sent on the connection. Incoming messages are decoded
 * by HandleServiceMessage, which reads a small header for each message type. Requests go to the
 * listener registered for the service id, responses go to the session conversation with the
 * matching id, and errors discard that conversation with an ErrorReasonException. AddService must
 * register a listener before that service's requests can be handled; otherwise they are answered
 * with an error.
 */
using System.Collections.Generic;
using System.IO;
using NLog;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Messaging;
using EvteNex.ClientInterface.Messaging.Service;
using EvteNex.ClientInterface.V4StackClient.Session;
using EvteNex.DiffusionCore.Connection.Connectors;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Services
{
    internal sealed class ServiceAdapter : IServiceAdapter
    {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        private readonly IInternalSession session;
        private readonly IClientConnection connection;
        private readonly ISerializationContext serializers;
        /// <summary>
        /// Holds at most one listener per service id, because AddService rejects a second
        /// registration for an id.
        /// </summary>
        private readonly Dictionary<int, IServiceListener> serviceListeners = new Dictionary<int, IServiceListener>();

        public ServiceAdapter(
            IInternalSession session,
            IClientConnection connection,
            ISerializationContext serializers)
        {
            this.session = session;
            this.connection = connection;
            this.serializers = serializers;
        }

        public void SendRequest(
            int serviceId,
            ConversationId cid,
            ISerializer requestSerializer,
            object request)
        {
            LOG.Debug("{0} sending request: {1}. [serviceId={2}, cid={3}]",
                session,
                request,
                serviceId,
                cid);
            // The service id, conversation id and serialized request are combined into one
            // message, which is then sent on the connection.
            var message = ServiceMessage.CreateRequest(
                serviceId,
                cid,
                requestSerializer,
                request);

            connection.Send(message);
        }

        public void SendResponse(ConversationId cid, ISerializer responseSerializer, object response)
        {
            LOG.Debug(
                "{0} sending response: {1}. [cid={2}]",
                session,
                response,
                cid);

            // A response carries only the conversation id and body, with no service id, because
            // the requester matches it by conversation alone.
            var message = ServiceMessage.CreateResponse(cid, responseSerializer, response);
            connection.Send(message);
        }

        public void SendError(ConversationId cid, ErrorReason errorReason, string description)
        {
            LOG.Debug("{0} sending error {1}: {2}. [cid={3}]",
                session,
                errorReason,
                description,
                cid);

            var message = ServiceMessage.CreateError(cid, errorReason, description);
            connection.Send(message);
        }

        public void HandleServiceMessage(ServiceMessage message)
        {
            // The body stream is disposed when the switch ends, so listeners and conversations
            // must read what they need before their calls return.
            using (var inputStream = message.Body.AsInputStream())
            {
                switch (message.Type)
                {
                    case MessageType.SERVICE_REQUEST:
                        // A request header is a 32-bit service id followed by a 64-bit
                        // conversation id; the rest of the stream is the request body for the
                        // listener.
                        var serviceId = EncodedDataCodec.ReadInt32(inputStream);
                        var cid = new ConversationId(EncodedDataCodec.ReadInt64(inputStream));

                        LOG.Debug("Handling service request {0}: Cid={1}", serviceId, cid);
                        HandleRequest(serviceId, cid, inputStream);
                        break;
                    case MessageType.SERVICE_RESPONSE:
                        // Response and error headers hold only the 64-bit conversation id before
                        // the payload.
                        HandleResponse(new ConversationId(EncodedDataCodec.ReadInt64(inputStream)),
                                       inputStream);
                        break;
                    case MessageType.SERVICE_ERROR:
                        HandleError(new ConversationId(EncodedDataCodec.ReadInt64(inputStream)), inputStream);
                        break;
                    default:
                        // Any other message type throws, and no reply is sent to the peer.
                        throw new ParseMessageException("Received a malformed service message.");
                }
            }
        }
        public bool AddService(IServiceDefinition definition, IService service)
        {
            // If the id is already registered, the method returns false without looking up
            // serializers and keeps the existing listener.
            if (serviceListeners.TryGetValue(definition.Id, out IServiceListener _))
            {
                return false;
            }

            // Serializers are resolved once, at registration, and shared by every message for this
            // service. A type with no serializer therefore surfaces here and not when the first
            // request arrives.
            var requestSerializer = serializers.SerializerFor(definition.RequestType);
            var responseSerializer = serializers.SerializerFor(definition.ResponseType);

            serviceListeners.Add(
                definition.Id,
                new ServiceListener(service, this, requestSerializer, responseSerializer));

            return true;
        }

        private void HandleRequest(int serviceId, ConversationId cid, Stream inputStream)
        {
            // For an unregistered service id, the request body is left unread and a
            // COMMUNICATION_FAILURE is returned on the same conversation id.
            if (!serviceListeners.TryGetValue(serviceId, out IServiceListener listener))
            {
                SendErrorServiceUnsupported(serviceId, cid);
                return;
            }

            LOG.Debug(
                "{0} received request: {1}, cid={2}.",
                session,
                serviceId,
                cid);
            listener.OnMessage(session, cid, inputStream);
        }

        private void HandleResponse(ConversationId cid, Stream inputStream)
        {
            LOG.Debug(
                "{0} received response: cid={1}.",
                session,
                cid);
            // The remaining stream, which is the response body, is handed to the conversation for
            // this id to decode.
            session.Conversations.RespondIfPresent(cid, inputStream);
        }

        private void HandleError(ConversationId cid, Stream inputStream)
        {
            // An error payload puts the description string before the 32-bit code, and these reads
            // follow that order.
            var description = EncodedDataCodec.ReadString(inputStream);
            var errorReason = new ErrorReason(EncodedDataCodec.ReadInt32(inputStream), description);

            LOG.Debug(
                "{0} received error {1}: cid={2}.",
                session,
                errorReason,
                cid);

            // The conversation ends with an ErrorReasonException, which ToApiException can later
            // turn into the matching API exception.
            session.Conversations.Discard(cid, new ErrorReasonException(errorReason));
        }

        private void SendErrorServiceUnsupported(int serviceId, ConversationId cid)
        {
            // The same text is logged as a warning and sent as the error description, so both
            // sides see the service id and the session.
            var errorDescription = string.Format("Unsupported service {0} requested by {1}.",
                serviceId,
                session);
            LOG.Warn(errorDescription);
            SendError(cid, ErrorReason.COMMUNICATION_FAILURE, errorDescription);
        }
    }
}
