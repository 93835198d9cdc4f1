/*
 * Lets a session register an authentication handler with the server and routes incoming
 * authentication requests to it. Registration opens a conversation that holds the handler adapter,
 * then sends a registration request carrying that conversation's id. Requests that reach the
 * AUTHENTICATION service are delivered to the conversation named by their context. The adapter
 * then unpacks each one into a call on the user's handler, with a callback that sends the verdict
 * back.
 */
namespace EvteNex.ClientInterface.Client.Internal.Services {

	
	using EvteNex.ClientInterface.Client.Security.Authentication;
	using EvteNex.ClientInterface.CommandServices.Commands.Control.Authentication;
	using EvteNex.ClientInterface.Conversation;
	using EvteNex.ClientInterface.ControlCommon;
	using EvteNex.ClientInterface.ControlCommon.Registration;
	using EvteNex.ClientInterface.V4StackClient.Session;
	using EvteNex.ClientInterface.Services;
	using EvteNex.ClientInterface.Services.Definition;

	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Registration of handlers of authentication requests.
	/// </summary>
	class AuthenticationHandlerRegistration : AbstractRegistration, IAuthenticationHandlerRegistration
	{
		
		public AuthenticationHandlerRegistration(IInternalSession internalSession, IServiceRegistry serviceRegistry) : base(internalSession) {
			// Because the service is added here, each instance installs the receiver for
			// AUTHENTICATION requests as soon as it is built, before any handler is registered.
			serviceRegistry.Add(StandardServices.AUTHENTICATION, new AuthenticationService());
		}

		public void RegisterAuthenticationHandler(String handlerName, List<Details.DetailType> requestedDetail, Features.Control.Clients.IControlAuthenticationHandler handler)
		{
			IInternalSession session = InternalSession;
			RegistrationHandlerAdapter responseHandler = new RegistrationHandlerAdapter(handler, session);

			IServiceReference caller = session.ServiceLocator.ObtainService(StandardServices.AUTHENTICATION_CONTROL_REGISTRATION);
			IServiceReference deregistration = session.ServiceLocator.ObtainService(StandardServices.AUTHENTICATION_CONTROL_DEREGISTRATION);
			AuthenticationControlRegistrationParameters parameters = new AuthenticationControlRegistrationParameters(StandardServices.AUTHENTICATION, ControlGroup.DEFAULT, handlerName, requestedDetail);
			IConversationSet conversations = session.Conversations;
			// The conversation is created first because its id goes into the request below. The
			// response handler it holds keeps the deregistration service and the parameters, so
			// the same registration can be undone later.
			ConversationId cid = conversations.NewConversation(new InternalAbstractHandlerResponseHandler(parameters, session, deregistration, responseHandler));
			caller.SendRequest(new AuthenticationControlRegistrationRequest(parameters, cid), new ReferenceCallback<Object>(
				delegate(IReferenceCallback rc, Object response) {
					// Success moves the conversation's handler to ACTIVE; a failure discards the
					// conversation with the error instead.
					conversations.RespondIfPresent(cid, AbstractRegistration.ResponseHandlerState.ACTIVE);
				},
				delegate(IReferenceCallback rc, System.Exception error) {
					conversations.Discard(cid, error);
				}
			));
		}

		class InternalAbstractHandlerResponseHandler : AbstractRegistration.AbstractHandlerResponseHandler<Tuple<AuthenticationRequest, IServiceCallback>> 
		{
			private readonly AuthenticationControlRegistrationParameters theParameters;
			private readonly IServiceReference theDeregistration;
			
			public InternalAbstractHandlerResponseHandler(AuthenticationControlRegistrationParameters parameters, IInternalSession session, IServiceReference deregistration, RegistrationHandlerAdapter adapter) : base(session, adapter) {
				theParameters = parameters;
				theDeregistration = deregistration;
			}

			override protected System.Threading.Tasks.Task<Object> Deregister(ConversationId cid) 
			{
				// Deregistration resends the original registration parameters, and the
				// conversation id passed in is not used here.
				return theDeregistration.SendRequestAsync<Object>(theParameters, System.Threading.CancellationToken.None);
			}

		}
		
		class RegistrationHandlerAdapter : AbstractRegistration.AbstractCallbackHandlerAdapter<Tuple<AuthenticationRequest, IServiceCallback>> 
		{
			private readonly Features.Control.Clients.IControlAuthenticationHandler handler;
			private readonly IInternalSession internalSession;
			
			public RegistrationHandlerAdapter(Features.Control.Clients.IControlAuthenticationHandler handler, IInternalSession internalSession) {
				this.handler = handler;
				this.internalSession = internalSession;
			}
	
			override public void ActivateHandler(IInternalRegistration registration) {
				handler.OnActive(registration);
			}
	
			override public void RespondToHandler(Tuple<AuthenticationRequest, IServiceCallback> response) {
				AuthenticationRequest request = response.Item1;
				IServiceCallback callback = response.Item2;
				// The tuple built by AuthenticationService is split here. The request supplies the
				// principal, credentials and session details, and the service callback is wrapped
				// so that the handler's verdict is written back as an AuthenticationResponse.
				handler.Authenticate(request.Principal, request.Credentials, request.SessionDetails, new Callback(callback));
			}
	
			override public void OnError(System.Exception reason) {
				// The error is reported to the session as a SessionError carrying the exception
				// text, and then the handler is told it is closed.
				internalSession.OnError(new SessionError(reason.ToString()));
				CloseHandler();
			}
	
			override public void CloseHandler() {
				handler.OnClose();
			}
	
			override public String ToString() {
				return handler.ToString();
			}
		}

		class AuthenticationService : Service<AuthenticationRequest>
		{
			override protected void OnSafeRequest(IInternalSession session, AuthenticationRequest request, IServiceCallback callback) {
				// No reply is sent here. The callback travels with the request to the registered
				// handler, which answers through it. For example, a request whose Context is X
				// reaches the conversation X opened in RegisterAuthenticationHandler.
				session.Conversations.Respond(request.Context, new Tuple<AuthenticationRequest, IServiceCallback>(request, callback));
			}
		}

		/// <summary>
		/// Maps each verdict on the handler callback to one AuthenticationResponse; only the Allow
		/// overload that takes a result carries data beyond the verdict.
		/// </summary>
		class Callback : Security.Authentication.IAuthenticationHandlerCallback {
			private readonly IServiceCallback theServiceCallback;

			public Callback(IServiceCallback serviceCallback) {
				theServiceCallback = serviceCallback;
			}

			public void Allow() {
				theServiceCallback.Respond(AuthenticationResponse.ALLOW);
			}

			public void Allow(IAuthenticationResult result) {
				theServiceCallback.Respond(AuthenticationResponse.Allow(result));
			}

			public void Abstain() {
				theServiceCallback.Respond(AuthenticationResponse.ABSTAIN);
			}

			public void Deny() {
				theServiceCallback.Respond(AuthenticationResponse.DENY);
			}

		}

	}
}
