using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Internal.Services;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.ControlCommon.Registration;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.V4StackClient.Session;
using System;
using static EvteNex.ClientInterface.Services.Definition.StandardServices;

namespace EvteNex.ClientInterface.Subscription
{
    /// <summary>
    /// <see cref="IRoutingSubscriptionHandlerRegistration"/> implementation.
    /// </summary>
    internal sealed class RoutingSubscriptionHandlerRegistration : AbstractRegistration,
        IRoutingSubscriptionHandlerRegistration
    {
        /// <summary>
        /// Constructor.
        /// <param name="session">The session to use.</param>
        /// </summary>
        public RoutingSubscriptionHandlerRegistration(IInternalSession session, IServiceRegistry services) :
            base(session)
        {
            // Register the routing subscribe control service handler.
            services.Add(ROUTING_SUBSCRIBE_CONTROL, new RoutingSubscriptionControlService());
        }

        /// <see cref="IRoutingSubscriptionHandlerRegistration"/>.
        public void Register(string topicPath, IRoutingSubscriptionRequestHandler handler)
        {
            // Obtained once per registration, so every request from this handler replies through
            // the same callback service.
            var caller = InternalSession.ServiceLocator.ObtainService(ROUTING_SUBSCRIBE_CALLBACK);
            RegisterTopicControlHandler<RoutingSubscriptionControlRequest>(
                new TopicControlRegistrationParameters(ROUTING_SUBSCRIBE_CONTROL, "default", topicPath),
                new InternalHandlerAdapter(InternalSession, caller, handler, topicPath));
        }

        /// <summary>
        /// Control service for handling requests.
        /// </summary>
        private class RoutingSubscriptionControlService : Service<RoutingSubscriptionControlRequest>
        {
            /// <summary>
            /// Forwards the request to the conversation, which reaches the registered handler
            /// adapter, then completes the service call with no payload.
            /// </summary>
            protected override void OnSafeRequest(IInternalSession session,
                RoutingSubscriptionControlRequest request, IServiceCallback callback)
            {
                // Respond on the conversation to pass the request to the control callback handler for this topic.
                session.Conversations.Respond(request.ConversationId, request);
                // Respond on the service callback to complete.
                callback.Respond(null);
            }
        }

        /// <summary>
        /// Routing subscription request handler.
        /// </summary>
        internal class RoutingSubscriptionRequest : IRoutingSubscriptionRequest
        {
            private readonly RoutingSubscriptionControlRequest request;
            private readonly IServiceReference caller;

            /// <see cref="IRoutingSubscriptionRequest.SessionId"/>
            public ISessionId SessionId => request.SessionId;

            /// <see cref="IRoutingSubscriptionRequest.TopicPath"/>
            public string TopicPath => request.TopicPath;

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="request">The request.</param>
            /// <param name="caller">The service caller.</param>
            public RoutingSubscriptionRequest(RoutingSubscriptionControlRequest request,
                IServiceReference caller)
            {
                this.request = request;
                this.caller = caller;
            }

            /// <summary>
            /// Send a deferred response to the request.
            /// </summary>
            public void Defer()
            {
                // A deferral needs no result, so the callback has no success or error actions.
                caller.SendRequest(request.CreateDeferredResponse(), new ReferenceCallback<object>(null, null));
            }

            /// <summary>
            /// Send a routing response to the request.
            /// </summary>
            /// <param name="topicPath">Topic path to route to.</param>
            /// <param name="callback">Callback.</param>
            public void Route(string topicPath, ISubscriptionCallback callback)
            {
                if (callback == null)
                {
                    throw new ArgumentNullException(nameof(callback));
                }

                // Adapts the plain callback to the context form, with the callback itself passed
                // as the context.
                Route<ISubscriptionCallback>(topicPath, callback, new SubscriptionContextCallbackAdapter());
            }

            /// <summary>
            /// Send a routing response to the request.
            /// </summary>
            /// <typeparam name="TC">Callback context type.</typeparam>
            /// <param name="topicPath">Remotely determined topic path to route to.</param>
            /// <param name="context">The callback context.</param>
            /// <param name="callback">Callback.</param>
            public void Route<TC>(string topicPath, TC context, ISubscriptionContextCallback<TC> callback)
            {
                // An empty path is rejected here because on the wire an empty path means a
                // deferred response.
                if (String.IsNullOrEmpty(topicPath))
                {
                    throw new ArgumentException("Null or empty target topic path.");
                }

                if (callback == null)
                {
                    throw new ArgumentNullException(nameof(callback));
                }

                // A true reply completes the subscription. A false reply or an error both discard
                // it, so the callback always hears exactly one outcome.
                caller.SendRequest(request.CreateRoutingResponse(topicPath), new ReferenceCallback<bool>(
                    (rc, response) =>
                    {
                        if (response)
                        {
                            callback.OnComplete(context);
                        }
                        else
                        {
                            callback.OnDiscard(context);
                        }
                    },
                    (rc, error) => callback.OnDiscard(context)
                    ));
            }
        }

        /// <summary>
        /// Subscription context callback adapter.
        /// </summary>
        private class SubscriptionContextCallbackAdapter :
            ISubscriptionContextCallback<ISubscriptionCallback>
        {
            public void OnDiscard(ISubscriptionCallback context)
            {
                context.OnDiscard();
            }

            public void OnComplete(ISubscriptionCallback context)
            {
                context.OnComplete();
            }
        }

        /// <summary>
        /// Internal handler adaption.
        /// </summary>
        private class InternalHandlerAdapter :
            AbstractCallbackHandlerAdapter<RoutingSubscriptionControlRequest>
        {
            private readonly IInternalSession internalSession;
            private readonly IServiceReference caller;
            private readonly IRoutingSubscriptionRequestHandler handler;
            private readonly string topicPath;

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="internalSession">Session.</param>
            /// <param name="caller">Caller reference.</param>
            /// <param name="handler">Subscription request handler.</param>
            /// <param name="topicPath">The topic path.</param>
            public InternalHandlerAdapter(IInternalSession internalSession, IServiceReference caller,
                IRoutingSubscriptionRequestHandler handler, string topicPath)
            {
                this.internalSession = internalSession;
                this.caller = caller;
                this.handler = handler;
                this.topicPath = topicPath;
            }

            public override void ActivateHandler(IInternalRegistration registration)
            {
                handler.OnActive(topicPath, registration);
            }

            public override void RespondToHandler(RoutingSubscriptionControlRequest response)
            {
                handler.OnSubscriptionRequest(new RoutingSubscriptionRequest(response, caller));
            }

            /// <summary>
            /// Reports the error to the session, then closes the handler, so the handler receives
            /// OnClose after a failure.
            /// </summary>
            public override void OnError(Exception reason)
            {
                internalSession.OnError(new SessionError(reason.ToString()));
                CloseHandler();
            }

            public override void CloseHandler()
            {
                handler.OnClose(topicPath);
            }

            public override string ToString()
            {
                return handler.ToString();
            }
        }
    }
}
