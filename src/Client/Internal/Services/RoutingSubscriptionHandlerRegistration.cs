/*
 * Lets a session claim a topic path for routing subscriptions and answer each subscription request
 * sent for that path. RegisterRoutingSubscriptionHandler hands the path and an adapter to the base
 * class registration. Incoming requests arrive at RoutingSubscriptionControlService and are
 * delivered to that registration's conversation, where the adapter wraps each one in a
 * RoutingSubscriptionRequestImpl for the user's handler. The handler answers by deferring or
 * routing, and both answers go out through the ROUTING_SUBSCRIBE_CALLBACK service obtained at
 * registration.
 */
namespace EvteNex.ClientInterface.Client.Internal.Services
{
	using EvteNex.ClientInterface.Client.Features.Control.Topics;
	using EvteNex.ClientInterface.Client.Session;
	using EvteNex.ClientInterface.CommandServices.Commands.Control.Subscription;
	using EvteNex.ClientInterface.ControlCommon;
	using EvteNex.ClientInterface.ControlCommon.Registration;
	using EvteNex.ClientInterface.V4StackClient.Session;
	using EvteNex.ClientInterface.Services;
	using EvteNex.ClientInterface.Services.Definition;

	using System;

	/// <summary>
	/// Registration of subscription requests.
	/// </summary>
	class RoutingSubscriptionHandlerRegistration : AbstractRegistration, IRoutingSubscriptionHandlerRegistration {

		public RoutingSubscriptionHandlerRegistration(IInternalSession session, IServiceRegistry services) : base(session)
		{
			services.Add(StandardServices.ROUTING_SUBSCRIBE_CONTROL, new RoutingSubscriptionControlService());
		}

		public void RegisterRoutingSubscriptionHandler(string topicPath, IRoutingSubscriptionRequestHandler handler) {
			// The callback service is obtained once per registration and shared by every request
			// the handler receives for this path.
			IServiceReference caller = InternalSession.ServiceLocator.ObtainService(StandardServices.ROUTING_SUBSCRIBE_CALLBACK);
			RegisterTopicControlHandler(
				new TopicControlRegistrationParameters(StandardServices.ROUTING_SUBSCRIBE_CONTROL, ControlGroup.DEFAULT, topicPath), 
				new InternalHandlerAdapter(InternalSession, caller, handler, topicPath));
		}

		class InternalHandlerAdapter : AbstractCallbackHandlerAdapter<RoutingSubscriptionControlRequest> 
		{
			private readonly IInternalSession internalSession;
			private readonly IServiceReference caller;
			private readonly IRoutingSubscriptionRequestHandler handler;
			private readonly string topicPath;
			
			public InternalHandlerAdapter(IInternalSession internalSession, IServiceReference caller, IRoutingSubscriptionRequestHandler handler, string topicPath) {
				this.internalSession = internalSession;
				this.caller = caller;
				this.handler = handler;
				this.topicPath = topicPath;
			}
	
			override public void ActivateHandler(IInternalRegistration registration) {
				handler.OnActive(topicPath, registration);
			}

			override public void RespondToHandler(RoutingSubscriptionControlRequest response) {
				handler.OnSubscriptionRequest(new RoutingSubscriptionRequestImpl(internalSession, response, caller));
			}
	
			override public void OnError(System.Exception reason) {
				internalSession.OnError(new SessionError(reason.ToString()));
				CloseHandler();
			}
	
			override public void CloseHandler() {
				handler.OnClose(topicPath);
			}
	
			override public String ToString() {
				return handler.ToString();
			}
		}

		internal class RoutingSubscriptionRequestImpl : IRoutingSubscriptionRequest {
			private readonly IInternalSession theInternalSession;
			private readonly RoutingSubscriptionControlRequest theRequest;
			private readonly IServiceReference theCaller;

			public RoutingSubscriptionRequestImpl(IInternalSession internalSession, RoutingSubscriptionControlRequest request, IServiceReference caller) {
				theInternalSession = internalSession;
				theRequest = request;
				theCaller = caller;
			}

			public ISessionId SessionId {
				get {
					return theRequest.SessionId;
				}
			}

			public String TopicPath {
				get {
					return theRequest.TopicPath;
				}
			}

			public void Defer() {
				// Both result callbacks are null, so nothing here observes whether the deferred
				// response was accepted.
				theCaller.SendRequest(theRequest.CreateDeferredResponse(), new ReferenceCallback<Object>(null, null));
			}

			public void Route(string topicPath, ISubscriptionCallback callback) {
				if (callback == null) {
					throw new ArgumentNullException(nameof(callback));
				}
				// The caller's callback becomes the context, and the adapter passes the outcome
				// back to it; the target path is checked in the overload below.
				Route(topicPath, callback, new SubscriptionContextCallbackAdapter());
			}

			public void Route<TC>(string topicPath, TC context, ISubscriptionContextCallback<TC> callback) {
				// An empty path is rejected as well as a null one, before anything is sent.
				if (string.IsNullOrEmpty(topicPath)) {
					throw new ArgumentException("Null or empty target topic path.");
				}
				if (callback == null) {
					throw new ArgumentNullException(nameof(callback));
				}
				// Example: Route("a/b", ctx, cb) sends a routing response naming "a/b". A true
				// reply calls cb.OnComplete(ctx, requesting session id, "a/b"), while a false
				// reply or a failure both call cb.OnDiscard(ctx).
				theCaller.SendRequest(theRequest.CreateRoutingResponse(topicPath), new ReferenceCallback<bool>(
					delegate(IReferenceCallback rc, Boolean response) {
						if (response) {
							callback.OnComplete(context, theRequest.SessionId, topicPath);
						} else {
							callback.OnDiscard(context);
						}
					},
					delegate(IReferenceCallback rc, System.Exception error) {
						callback.OnDiscard(context);
					}
				));
			}
		}

		class RoutingSubscriptionControlService : Service<RoutingSubscriptionControlRequest>
		{
			override protected void OnSafeRequest(IInternalSession session, RoutingSubscriptionControlRequest request, IServiceCallback callback) {
				// The request is passed to the registration's conversation and then acknowledged
				// at once with a null response. The handler's later decision is sent separately
				// through the callback service.
				session.Conversations.Respond(request.Context, request);
				callback.Respond(null);
			}
		}

		/// <summary>
		/// Unwraps the generic context callback, so that a plain ISubscriptionCallback carried as
		/// the context receives OnComplete or OnDiscard.
		/// </summary>
		class SubscriptionContextCallbackAdapter : ISubscriptionContextCallback<ISubscriptionCallback> {
			public void OnDiscard(ISubscriptionCallback context) {
				context.OnDiscard();
			}

			public void OnComplete(ISubscriptionCallback context, ISessionId client, string selector) {
				context.OnComplete(client, selector);
			}
		}
	}
}
