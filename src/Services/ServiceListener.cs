/*
 * Turns an incoming service message into a call on a local service. The request is read from the
 * stream with the request serializer and handed to the service along with a callback chosen by
 * conversation id. One-way conversations get a shared no-op callback, so any response or failure
 * is dropped. Every other conversation gets a callback that sends the reply or error back through
 * the adapter under the same conversation id.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.V4StackClient.Session;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.Services {
    internal sealed class ServiceListener : IServiceListener {
        private readonly IServiceAdapter serviceAdapter;
        private readonly ISerializer requestSerializer;
        private readonly ISerializer responseSerializer;

        private readonly IService service;

        public ServiceListener(IService service, IServiceAdapter serviceAdapter,
            ISerializer requestSerializer, ISerializer responseSerializer) {
            this.service = service;
            this.serviceAdapter = serviceAdapter;
            this.requestSerializer = requestSerializer;
            this.responseSerializer = responseSerializer;
        }

        public void OnMessage(IInternalSession source, ConversationId cid, Stream inputStream) {
            // A read failure here propagates out of OnMessage, and the service is never called.
            object request = requestSerializer.Read(inputStream);

            IServiceCallback serviceCallback;
            if (cid.Equals(ConversationId.ONE_WAY)) {
                serviceCallback = NullServiceCallback.INSTANCE;
            }
            else {
                serviceCallback = new Callback(serviceAdapter, cid, responseSerializer);
            }

            service.OnRequest(source, request, serviceCallback);
        }

        /// <summary>
        /// It is stateless, so one shared instance serves every one-way request.
        /// </summary>
        private sealed class NullServiceCallback : IServiceCallback {
            public static readonly NullServiceCallback INSTANCE = new NullServiceCallback();

            public void Fail(ErrorReason errorReason, string description) {}

            public void Respond(object response) {}
        }

        private sealed class Callback : ServiceCallback {
            private readonly IServiceAdapter serviceAdapter;
            private readonly ConversationId cid;
            private readonly ISerializer responseSerializer;

            public Callback(IServiceAdapter serviceAdapter, ConversationId cid,
                ISerializer responseSerializer) {
                this.serviceAdapter = serviceAdapter;
                this.cid = cid;
                this.responseSerializer = responseSerializer;
            }

            /// <summary>
            /// Serializes the response with the response serializer and sends it on the original
            /// conversation id, so the requester can match it to its request.
            /// </summary>
            protected override void OnRespond(object response) {
                serviceAdapter.SendResponse(cid, responseSerializer, response);
            }

            protected override void OnFail(ErrorReason errorReason, string description) {
                serviceAdapter.SendError(cid, errorReason, description);
            }
        }
    }
}
