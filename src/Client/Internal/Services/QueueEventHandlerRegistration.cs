/*
 * Lets a session be told when a client's message queue crosses its upper or lower threshold. The
 * constructor installs a service that passes each incoming queue event request to the conversation
 * whose id it carries. Two registration paths share that service id. RegisterQueueEventHandler
 * wraps a callback handler that is activated with the registration and reports errors to the
 * session. RegisterAsync wraps a stream and returns a task that resolves with the registration. In
 * both adapters, event names other than the two threshold names are ignored.
 */
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.ControlCommon.Registration;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.V4StackClient.Session;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using System.Threading;
using System.Threading.Tasks;
using System;
using EvteNex.ClientInterface.Session;

namespace EvteNex.ClientInterface.Client.Internal.Services
{
    internal class QueueEventHandlerRegistration : AbstractRegistration, IQueueEventHandlerRegistration
    {
        public QueueEventHandlerRegistration(
            IInternalSession internalSession,
            IServiceRegistry serviceRegistry)
            : base(internalSession)
        {
            serviceRegistry.Add(
                StandardServices.QUEUE_EVENT_HANDLER,
                new QueueEventHandlerService());
        }

        /// <summary>
        /// Returns without waiting: the handler learns of success through OnActive, and a failure
        /// reaches both the session's error channel and the handler's OnClose.
        /// </summary>
        public void RegisterQueueEventHandler(IQueueEventHandler handler)
        {
            RegisterServerControlHandler(
                new ControlRegistrationParameters(
                    StandardServices.QUEUE_EVENT_HANDLER,
                    "default"
                    ),
                new InternalHandlerAdapter(handler, InternalSession)
            );
        }

        private class QueueEventHandlerService : Service<QueueEventRequest>
        {
            protected override void OnSafeRequest(
                IInternalSession session,
                QueueEventRequest request,
                IServiceCallback callback)
            {
                // The request object itself is passed on as the conversation response, so the
                // adapters read the event name, session id and queue policy directly from it.
                session.Conversations.Respond(
                    request.ConversationId,
                    request);
                callback.Respond(null);
            }
        }

        /// <summary>
        /// Callback-style adapter: activation, events and closure go to the handler, and errors
        /// also go to the session.
        /// </summary>
        private class InternalHandlerAdapter :
            AbstractCallbackHandlerAdapter<QueueEventRequest>
        {
            private readonly IQueueEventHandler handler;
            private readonly IInternalSession internalSession;

            public InternalHandlerAdapter(
                IQueueEventHandler handler,
                IInternalSession internalSession)
            {
                this.handler = handler;
                this.internalSession = internalSession;
            }

            public override void ActivateHandler(IInternalRegistration registration)
            {
                handler.OnActive(registration);
            }

            public override void RespondToHandler(QueueEventRequest response)
            {
                // Only the two threshold names below trigger a callback; any other event name
                // falls through with no call and no error.
                switch (response.QueueEvent.Name)
                {
                    case "LOWER_THRESHOLD_CROSSED":
                        handler.OnLowerThresholdCrossed(
                            response.SessionId,
                            response.MessageQueuePolicy
                            );
                        break;
                    case "UPPER_THRESHOLD_CROSSED":
                        handler.OnUpperThresholdCrossed(
                            response.SessionId,
                            response.MessageQueuePolicy
                            );
                        break;
                }
            }

            /// <summary>
            /// Reports the failure to the session as text and then closes the handler, so OnClose
            /// follows every error delivered here.
            /// </summary>
            public override void OnError(Exception reason)
            {
                internalSession.OnError(new SessionError(reason.ToString()));
                CloseHandler();
            }

            public override void CloseHandler()
            {
                this.handler.OnClose();
            }

            public override string ToString()
            {
                return this.handler.ToString();
            }
        }

        /// <summary>
        /// Sends the same registration as RegisterQueueEventHandler but is awaitable: the task
        /// completes with the registration or is cancelled by the token, and events go to the
        /// stream.
        /// </summary>
        public async Task<IRegistration> RegisterAsync(
            IQueueEventStream handler,
            CancellationToken cancellationToken)
        {
            var result = new TaskCompletionSource<IRegistration>();
            // The token callback only tries to cancel, so it cannot overwrite a registration that
            // has already completed.
            using (var cancellation = cancellationToken.Register(() => { result.TrySetCanceled(cancellationToken); }))
            {

                RegisterServerControlHandler(
                new ControlRegistrationParameters(
                    StandardServices.QUEUE_EVENT_HANDLER,
                    "default"),
                new InternalHandlerAdapterWithStream(
                    handler,
                    result));

                try
                {
                    return await result.Task.ConfigureAwait(false);
                }
                finally
                {
                    cancellation.Dispose();
                }
            }
        }
        /// <summary>
        /// Stream counterpart of InternalHandlerAdapter with no activation hook: the registration
        /// result goes through the completion source held by the base class, and later errors go to
        /// the stream, not the session.
        /// </summary>
        private class InternalHandlerAdapterWithStream :
            AbstractHandlerAdapter<QueueEventRequest>
        {
            private readonly IQueueEventStream handler;

            public InternalHandlerAdapterWithStream(
                IQueueEventStream handler,
                TaskCompletionSource<IRegistration> registrationCompletion)
                : base(registrationCompletion)
            {
                this.handler = handler;
            }

            public override void RespondToHandler(QueueEventRequest response)
            {
                switch (response.QueueEvent.Name)
                {
                    case "LOWER_THRESHOLD_CROSSED":
                        handler.OnLowerThresholdCrossed(
                            response.SessionId,
                            response.MessageQueuePolicy
                            );
                        break;
                    case "UPPER_THRESHOLD_CROSSED":
                        handler.OnUpperThresholdCrossed(
                            response.SessionId,
                            response.MessageQueuePolicy
                            );
                        break;
                }
            }

            public override void CloseHandler()
            {
                this.handler.OnClose();
            }

            public override string ToString()
            {
                return this.handler.ToString();
            }

            /// <summary>
            /// Turns a locally raised exception into an error reason for the stream; unlike the
            /// callback adapter, no close call follows here.
            /// </summary>
            protected override void ReportPostRegistrationError(Exception reason)
            {
                handler.OnError(ErrorReasonException.LocalExceptionToErrorReason(reason));
            }
        }
    }
}
