/*
 * Lets clients register remote session-event listeners and routes the event batches that the
 * server pushes to them. The constructor adds a service that hands each incoming batch to the
 * conversation id it carries and acknowledges it. Register and RegisterAsync each open a
 * conversation whose response handler owns a listener adapter and a way to deregister. Each then
 * sends a registration request carrying that conversation id. The server's reply either marks the
 * conversation ACTIVE or discards it with the error. RegisterAsync also awaits a task that yields
 * the registration, and a cancellation token can discard the conversation before the reply
 * arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Client.Internal.Services
{
    internal class SessionPropertiesRegistration : AbstractRegistration, ISessionPropertiesRegistration
    {
        public SessionPropertiesRegistration(
            IInternalSession internalSession,
            IServiceRegistry serviceRegistry)
            : base(internalSession)
        {
            // Batches pushed under this service id are matched to their listeners only by the
            // conversation id inside each batch.
            serviceRegistry.Add(StandardServices.SESSION_PROPERTIES_EVENT_2, new SessionPropertiesEventService());
        }

        private class SessionPropertiesEventService : Service<SessionPropertiesEventBatch>
        {
            protected override void OnSafeRequest(IInternalSession session, SessionPropertiesEventBatch request, IServiceCallback callback)
            {
                // Passes the batch to whichever handler owns the conversation it names. The null
                // response then acknowledges the batch to the sender.
                session.Conversations.Respond(
                    request.ConversationId,
                    request);
                callback.Respond(null);
            }
        }

        /// <summary>
        /// Callback-style variant that returns nothing. Activation, events, errors and close all
        /// reach the caller only through the listener, via HandlerAdapter.
        /// </summary>
        public void Register(
            IClientControl control,
            List<string> requiredProperties,
            ISessionPropertiesListener listener)
        {
            var adapter = new HandlerAdapter(listener);

            var internalSession = InternalSession;
            // This same reference is handed to the response handler, so deregistration later goes
            // to the same service as a deregistration request.
            var reference = internalSession.ServiceLocator.ObtainService(StandardServices.SESSION_PROPERTIES_REGISTRATION_2);

            var conversations = internalSession.Conversations;
            // The conversation must exist before the request is sent, because the request carries
            // its id and later event batches are routed by it.
            var cid = conversations.NewConversation(new AbstractResponseHandler(internalSession, adapter, reference));
            reference.SendRequest(
                SessionPropertiesListenerRegistrationRequest.CreateRegistrationRequest(requiredProperties, cid),
                new ReferenceCallback<object>(
                    (rc, response) => {
                        conversations.Respond(cid, ResponseHandlerState.ACTIVE);
                    },
                    (rc, error) => {
                        // On a failed request the conversation is discarded with the error, which
                        // ends the handler instead of leaving it waiting.
                        conversations.Discard(cid, error);
                    }));
        }

        public async Task<IRegistration> RegisterAsync(
            ISessionEventParameters parameters,
            ISessionEventStream listener,
            CancellationToken cancellationToken)
        {
            var session = InternalSession;
            var serviceLocator = session.ServiceLocator;

            var activation = serviceLocator.ObtainService(StandardServices.SESSION_EVENT_REGISTRATION);
            var deregistration = serviceLocator.ObtainService(StandardServices.SESSION_EVENT_DEREGISTRATION);

            // RunContinuationsAsynchronously keeps the awaiting caller's continuation from running
            // inline on the thread that completes the source.
            var registrationCompletion =
                new TaskCompletionSource<IRegistration>(TaskCreationOptions.RunContinuationsAsynchronously);

            // The adapter holds the completion source, so the handler can finish the awaited task.
            // Errors after registration go to the listener via ReportPostRegistrationError.
            var adapter = new SessionEventsHandlerAdapter(
                listener,
                registrationCompletion);

            var cid = session.Conversations.NewConversation(
                new InternalResponseHandler(
                    parameters,
                    session,
                    deregistration,
                    adapter));

            // If the token fires before the reply, the conversation is discarded with a
            // TaskCanceledException. The token registration is disposed in the finally block, so
            // cancelling after the await finishes no longer discards anything.
            var cancellation = cancellationToken.Register(
                () => session.Conversations.Discard(cid, new TaskCanceledException()));

            activation.SendRequest(
                new SessionEventListenerRegistrationRequest(
                    true,
                    parameters,
                    cid),
                new ReferenceCallback<Features.Metrics.SessionEventListenerRegistrationResult>(
                    (rc, response) =>
                    {
                        // Only SUCCESS activates the conversation. Any other result is reported as
                        // an invalid filter, with the result's Errors attached.
                        if (Features.Metrics.SessionEventListenerRegistrationResult.SUCCESS.Equals(response))
                        {
                            // RespondIfPresent tolerates the conversation having already been
                            // discarded, for example by cancellation, before the reply arrives.
                            session.Conversations.RespondIfPresent(cid, ResponseHandlerState.ACTIVE);
                        }
                        else
                        {
                            var exception = new ErrorReportsException("Session filter is invalid", response.Errors);
                            session.Conversations.Discard(cid, exception);
                        }
                    },
                    (rc, error) =>
                    {
                        session.Conversations.Discard(cid, error);
                    }));

            try
            {
                // The await finishes with whatever the handler does to registrationCompletion.
                // ConfigureAwait(false) avoids resuming on the caller's synchronization context.
                return await registrationCompletion.Task.ConfigureAwait(false);
            }
            finally
            {
                cancellation.Dispose();
            }
        }
        
        private sealed class SessionEventsHandlerAdapter : AbstractHandlerAdapter<SessionPropertiesEventBatch>
        {
            private readonly ISessionEventStream listener;

            public SessionEventsHandlerAdapter(
                ISessionEventStream listener,
                TaskCompletionSource<IRegistration> registrationCompletion)
                : base(registrationCompletion)
            {
                this.listener = listener;
            }

            public override void CloseHandler()
            {
                listener.OnClose();
            }

            protected override void ReportPostRegistrationError(Exception reason)
            {
                listener.OnError(ErrorReasonException.LocalExceptionToErrorReason(reason));
            }

            public override void RespondToHandler(
                SessionPropertiesEventBatch batch)
            {
                // Events are delivered one at a time in batch order. An empty batch produces no
                // calls.
                foreach (var event_ in batch.Events)
                {
                    listener.OnSessionEvent(event_);
                }
            }
        }

        /// <summary>
        /// Handler for RegisterAsync. It deregisters by sending only the conversation id to the
        /// separate deregistration service.
        /// </summary>
        private sealed class InternalResponseHandler : AbstractHandlerResponseHandler<SessionPropertiesEventBatch>
        {
            private readonly ISessionEventParameters parameters;
            private readonly IServiceReference deregistration;

            public InternalResponseHandler(
                ISessionEventParameters parameters,
                IInternalSession session,
                IServiceReference deregistration,
                AbstractHandlerAdapter<SessionPropertiesEventBatch> adapter)
                : base(session, adapter)
            {
                this.parameters = parameters;
                this.deregistration = deregistration;
            }

            protected override Task<object> Deregister(ConversationId cid)
            {
                // CancellationToken.None means the caller's token, already released after
                // registration, cannot abort deregistration.
                return this.deregistration.SendRequestAsync<object>(cid, CancellationToken.None);
            }
        }

        /// <summary>
        /// Handler for Register. Unlike InternalResponseHandler, it deregisters through the
        /// registration service with a request built from the conversation id.
        /// </summary>
        private class AbstractResponseHandler : AbstractHandlerResponseHandler<SessionPropertiesEventBatch>
        {
            private readonly IServiceReference registration;

            public AbstractResponseHandler(
                IInternalSession session,
                IHandlerAdapter<SessionPropertiesEventBatch> adapter,
                IServiceReference registration) :
                base(session, adapter)
            {
                this.registration = registration;
            }

            protected override Task<object> Deregister(ConversationId cid)
            {
                return this.registration.SendRequestAsync<object>(
                    SessionPropertiesListenerRegistrationRequest.CreateDeregistrationRequest(cid),
                    CancellationToken.None);
            }
        }

        private class HandlerAdapter : AbstractCallbackHandlerAdapter<SessionPropertiesEventBatch>
        {
            private readonly ISessionPropertiesListener listener;

            public HandlerAdapter(ISessionPropertiesListener listener)
            {
                this.listener = listener;
            }

            public override void ActivateHandler(IInternalRegistration registration)
            {
                listener.OnRegistered(registration);
            }

            /// <summary>
            /// Each event is dispatched by type: Open passes only the new properties, Close passes
            /// the old properties plus the close reason, and Update passes both. Any other type is
            /// ignored. Each property set is copied into a new dictionary before the listener sees
            /// it.
            /// </summary>
            public override void RespondToHandler(SessionPropertiesEventBatch response)
            {
                foreach (var i in response.Events)
                {
                    switch (i.Type)
                    {
                        case SessionPropertiesEvent.SessionEventType.Open:
                            listener.OnSessionOpen(i.SessionId, i.NewProperties.ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
                            break;

                        case SessionPropertiesEvent.SessionEventType.Close:
                            listener.OnSessionClose(i.SessionId, i.OldProperties.ToDictionary(kvp => kvp.Key, kvp => kvp.Value), i.CloseReason);
                            break;

                        case SessionPropertiesEvent.SessionEventType.Update:
                            listener.OnSessionEvent(i.SessionId, i.UpdateType, i.NewProperties.ToDictionary(kvp => kvp.Key, kvp => kvp.Value), i.OldProperties.ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
                            break;
                    }
                }
            }

            public override void OnError(Exception reason)
            {
                // The exception is translated to an error reason, because the listener receives
                // reasons rather than exceptions.
                listener.OnError(ErrorReasonUtilities.ExceptionToErrorReason(reason));
            }

            public override void CloseHandler()
            {
                listener.OnClose();
            }

            public override string ToString()
            {
                // Delegates to the listener, so text that prints the adapter shows the listener it
                // wraps.
                return listener.ToString();
            }
        }
    }
}
