using System;
using NLog;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Impl;
using EvteNex.ClientInterface.Client.Internal.Streams;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.CommandServices.Commands.Send;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Extensions;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Client.Internal.Services {
    /// <summary>
    /// Messaging request service announces remote incoming request and provides a callback through which
    /// this library can get a response.
    /// </summary>
    internal sealed class RequestResponseService : IService {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Registry of request streams to use when making a callback.
        /// </summary>
        private readonly RequestStreamRegistry registry;

        /// <summary>
        /// Initialises a new service to associate a client request for a response with the appropriate callback.
        /// </summary>
        /// <param name="registry">Registry of request streams to use when making a callback.</param>
        public RequestResponseService(RequestStreamRegistry registry) {
            this.registry = registry ?? throw new ArgumentNullException("registry");
        }

        /// <summary>
        /// Respond to request.
        /// </summary>
        /// <param name="session">Instance of <see cref="IInternalSession"/> which received the request; cannot be <c>null</c></param>
        /// <param name="requestObj">Request with appropriate parameters; cannot be <c>null</c>.</param>
        /// <param name="callback">Callback for specified remote request; cannot be <c>null</c>.</param>
        public void OnRequest(
            IInternalSession session,
            object requestObj,
            EvteNex.ClientInterface.Services.IServiceCallback callback) {
            if (session == null) {
                throw new ArgumentNullException(nameof(session));
            }
            var request = (MessagingSendRequest)requestObj ?? throw new ArgumentNullException(nameof(requestObj));
            if (callback == null) {
                throw new ArgumentNullException(nameof(callback));
            }

            // Looked up by the request's path; a missing stream is reported back to the sender as
            // an unhandled message rather than thrown.
            var stream = registry.GetStreamToNotify(request.Path);
            if (stream == null) {
                LOG.Debug("There are no request streams registered to path {0}.", request.Path);
                callback.Fail(
                    ErrorReason.UNHANDLED_MESSAGE,
                    $"Session {session.SessionId} has no registered streams for message sent to path '{request.Path}'.");
                return;
            }

            // The payload's type is checked before conversion so that an incompatible request is
            // rejected to the sender without calling the stream.
            if (!request.DataType.CanReadAs(stream.RequestType)) {
                var reason = $"Incompatible messaging request. Invalid requested type: {stream.RequestType}.";
                LOG.Debug(reason);
                callback.Fail(
                    ErrorReason.INCOMPATIBLE_DATATYPE,
                    reason);
                return;
            }

            object data;
            try {
                data = request.DataType.ReadAs(stream.RequestType, request.Request);
            }  catch (System.IO.InvalidDataException ex) {
                LOG.Error(
                    ex,
                    "Failed to convert {0} data type to {1}. Message: {2}.",
                    request.GetType().Name,
                    stream.RequestType.Name,
                    ex.Message);
                stream.OnError(ErrorReason.INVALID_DATA);
                callback.Fail(
                    ErrorReason.INVALID_DATA,
                    ex.Message);
                return;
            }

            var responder = new InternalResponder(
                callback,
                stream.ResponseDataType);

            // Any non-fatal exception thrown by the handler fails the callback with its message.
            // Fatal exceptions pass through to the caller.
            try {
                stream.OnRequest(
                   request.Path,
                   data,
                   responder);
            } catch (Exception ex) when (!ex.IsFatal()) {
                LOG.Error(ex, "Messaging request exception. Message: {0}.", ex.Message);
                callback.Fail(
                    ErrorReason.CALLBACK_EXCEPTION,
                    ex.Message);
            }
        }

        /// <summary>
        /// Untyped responder handed to the stream. Every response is encoded with the stream's
        /// declared response data type, whatever the handler's own type.
        /// </summary>
        private sealed class InternalResponder : IInternalResponder
        {
            private readonly IServiceCallback callback;
            private IDataType responseDataType;

            public InternalResponder(
                IServiceCallback callback,
                IDataType responseDataType)
            {
                this.callback = callback;
                this.responseDataType = responseDataType;
            }

            /// <summary>
            /// The typed responder shares the same callback, so responding through either one
            /// answers the same request.
            /// </summary>
            public IResponder<TResponse> ToResponder<TResponse>()
            {
                return new Responder<TResponse>(callback, this.responseDataType);
            }

            public void Respond(object response)
            {
                if (response == null)
                {
                    throw new ArgumentNullException(nameof(response));
                }

                // When the encoded value is not already IInternalBytes, it is copied into a new
                // Bytes spanning the whole array. For example, a 5-byte result becomes Bytes(arr,
                // 0, 5).
                var data = this.responseDataType.ToBytes(response);
                var idata = data as IInternalBytes;
                if (idata == null)
                {
                    var arr = data.ToByteArray();
                    idata = new Bytes(arr, 0, arr.Length);
                }

                this.callback.Respond(new MessagingResponse(this.responseDataType, idata));
            }

            public void Reject(string message)
            {
                this.callback.Fail(
                    ErrorReason.REJECTED_REQUEST,
                    message);
            }
        }

        /// <summary>
        /// Object which allows the remote client to respond to a received request.
        /// </summary>
        /// <typeparam name="TResponse">The data type of the response.</typeparam>
        private sealed class Responder<TResponse> : IResponder<TResponse> {
            /// <summary>
            /// Callback for remote request.
            /// </summary>
            private readonly IServiceCallback callback;

            private IDataType responseDataType;

            /// <summary>
            /// Initialise a new responder.
            /// </summary>
            /// <param name="callback">Callback for remote request; cannot be <c>null</c>.</param>
            /// <param name="responseDataType">The data type of the response.</param>
            public Responder(
                IServiceCallback callback,
                IDataType responseDataType) {
                this.callback = callback;
                this.responseDataType = responseDataType;
            }

            /// <summary>
            /// Send response using encoded bytes of response.
            /// </summary>
            /// <param name="response">Response to encode; cannot be <c>null</c>.</param>
            public void Respond(TResponse response) {
                if (response == null) {
                    throw new ArgumentNullException(nameof(response));
                }

                // Same encoding as InternalResponder.Respond. The two must stay in step so that
                // typed and untyped replies look alike on the wire.
                var data = this.responseDataType.ToBytes(response);
                var idata = data as IInternalBytes;
                if (idata == null)
                {
                    var arr = data.ToByteArray();
                    idata = new Bytes(arr, 0, arr.Length);
                }

                this.callback.Respond(new MessagingResponse(this.responseDataType, idata));
            }

            /// <summary>
            /// Reject request with error.
            /// </summary>
            /// <param name="message">Error message; can be <c>null</c>.</param>
            public void Reject(string message) {
                callback.Fail(
                    ErrorReason.REJECTED_REQUEST,
                    message);
            }
        }
    }
}
