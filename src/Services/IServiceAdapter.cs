using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Messaging.Service;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.Services
{
    /// <summary>
    /// Joins services to the connection: it sends service messages and dispatches those received.
    /// </summary>
    internal interface IServiceAdapter
    {
        /// <summary>
        /// Sends a request to a service of the server.
        /// </summary>
        /// <param name="serviceId">The service id.</param>
        /// <param name="cid">The conversation id.</param>
        /// <param name="requestSerializer">The serializer for the request.</param>
        /// <param name="request">The request.</param>
        void SendRequest(int serviceId, ConversationId cid, ISerializer requestSerializer, object request);

        /// <summary>
        /// Sends the response to a request received from the server.
        /// </summary>
        /// <param name="cid">The conversation id of the request.</param>
        /// <param name="responseSerializer">The serializer for the response.</param>
        /// <param name="response">The response.</param>
        void SendResponse(ConversationId cid, ISerializer responseSerializer, object response);

        /// <summary>
        /// Fails a request received from the server.
        /// </summary>
        /// <param name="cid">The conversation id of the request.</param>
        /// <param name="errorReason">The reason for the failure.</param>
        /// <param name="description">The description of the failure.</param>
        void SendError(ConversationId cid, ErrorReason errorReason, string description);

        /// <summary>
        /// Dispatches a service message received from the server.
        /// </summary>
        /// <param name="message">The message.</param>
        void HandleServiceMessage(ServiceMessage message);

        /// <summary>
        /// Adds a service that handles requests from the server.
        /// </summary>
        /// <param name="definition">The definition of the service.</param>
        /// <param name="service">The service.</param>
        /// <returns>False if a service is already held for the same id.</returns>
        bool AddService(IServiceDefinition definition, IService service);
    }
}
