/*
 * Lets a client register a topic notification listener and then choose, by topic selector, which
 * topics it hears about. TopicNotifications checks the listener and hands it to
 * TopicNotificationListenerRegistration, whose constructor installs two inbound services that
 * route notification and descendant events to conversations by id. Each registration opens a
 * conversation whose ResponseHandler feeds events to a HandlerAdapter. The adapter completes the
 * pending task with a NotificationRegistration once activated, and passes later events, close and
 * errors to the listener. NotificationRegistration sends select and deselect requests tagged with
 * that same conversation id.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Internal.Services;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Topics;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.V4StackClient.Session;
using EvteNex.ClientInterface.TopicSelectors;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// Holds one shared registration object, so every listener added through this feature goes
    /// through the same inbound service wiring.
    /// </summary>
    internal sealed class TopicNotifications : Feature, ITopicNotifications
    {
        private readonly TopicNotificationListenerRegistration registration;

        public TopicNotifications(
            EvteNex.ClientInterface.Client.Session.ISession session,
            EvteNex.ClientInterface.V4StackClient.Session.IInternalSession internalSession,
            TopicNotificationListenerRegistration registration)
            : base(session, internalSession)
        {
            this.registration = registration;
        }

        public Task<INotificationRegistration> AddListenerAsync(
            ITopicNotificationListener listener)
        {
            // Delegates with CancellationToken.None, so a task from this overload can complete or
            // fail but is never cancelled by a token.
            return this.AddListenerAsync(
                listener,
                CancellationToken.None);
        }

        public Task<INotificationRegistration> AddListenerAsync(
            ITopicNotificationListener listener,
            CancellationToken cancellationToken)
        {
            // A null listener is rejected here, before any conversation is opened.
            if (listener == null) throw new ArgumentNullException("listener");

            return registration.RegisterListenerAsync(listener, cancellationToken);
        }
    }

    /// <summary>
    /// Must be constructed before any listener is registered, because its constructor is where the
    /// two event services are added to the registry.
    /// </summary>
    internal sealed class TopicNotificationListenerRegistration
        : AbstractRegistration
    {
        private readonly ITopicSelectorParser topicSelectorParser;

        public TopicNotificationListenerRegistration(
            IInternalSession internalSession,
            IServiceRegistry serviceRegistry,
            ITopicSelectorParser topicSelectorParser)
            : base(internalSession)
        {
            // serviceRegistry is checked but not stored; it is needed only to install the services
            // below.
            if (serviceRegistry == null) throw new ArgumentNullException("serviceRegistry");
            this.topicSelectorParser = topicSelectorParser ?? throw new ArgumentNullException("topicSelectorParser");

            serviceRegistry.Add(
                StandardServices.TOPIC_NOTIFICATION_EVENTS,
                new Service((session, request, callback) =>
                {
                    // The inbound request is acknowledged with an empty response first, then the
                    // event is routed to the conversation named by its ConversationId.
                    callback.Respond(null);
                    // The cast assumes this service receives only TopicNotificationEvent requests;
                    // any other type would throw InvalidCastException inside the handler.
                    TopicNotificationEvent notification = (TopicNotificationEvent)request;
                    session.Conversations.RespondIfPresent(
                        notification.ConversationId,
                        notification);
                }));

            // Same acknowledge-then-route pattern, here for TopicDescendantEvent requests.
            serviceRegistry.Add(
                StandardServices.TOPIC_DESCENDANT_EVENTS,
                new Service((session, request, callback) =>
                {
                    callback.Respond(null);
                    TopicDescendantEvent notification = (TopicDescendantEvent)request;
                    session.Conversations.RespondIfPresent(
                        notification.ConversationId,
                        notification);
                }));
        }

        /// <summary>
        /// The returned task completes when the adapter is activated, faults if OnError runs before
        /// activation, or is cancelled if cancellationToken fires first; whichever comes first
        /// wins, because all three use Try setters.
        /// </summary>
        public async Task<INotificationRegistration> RegisterListenerAsync(
            ITopicNotificationListener listener, CancellationToken cancellationToken)
        {
            var completion = new TaskCompletionSource<INotificationRegistration>();
            // The registration is disposed in the finally block so the token's callback does not
            // outlive this call.
            var cancellation = cancellationToken.Register(() =>
            {
                completion.TrySetCanceled(cancellationToken);
            });
            // The adapter holds the completion source, so the task is completed from conversation
            // callbacks rather than from this method.
            var handlerAdapter = new HandlerAdapter(
                InternalSession,
                topicSelectorParser,
                listener,
                completion);
            // The deregistration service is resolved once here and kept by the ResponseHandler for
            // its Deregister calls.
            var deregistrationService = InternalSession.ServiceLocator.ObtainService(
                StandardServices.TOPIC_NOTIFICATION_DEREGISTRATION);
            var cid = InternalSession.Conversations.NewConversation(new ResponseHandler(
                InternalSession,
                handlerAdapter,
                deregistrationService));
            // Sends ACTIVE to the handler of the conversation just created; the conversation must
            // exist before this call, which is why NewConversation comes first.
            InternalSession.Conversations.RespondIfPresent(cid, ResponseHandlerState.ACTIVE);
            try
            {
                // ConfigureAwait(false) avoids resuming on the caller's synchronization context.
                return await completion.Task.ConfigureAwait(false);
            }
            finally
            {
                cancellation.Dispose();
            }
        }

        // Response handler

        private sealed class ResponseHandler
            : AbstractHandlerResponseHandler<INotificationEvent>
        {
            private readonly IServiceReference deregistrationService;

            public ResponseHandler(
                IInternalSession internalSession,
                IHandlerAdapter<INotificationEvent> handlerAdapter,
                IServiceReference deregistrationService)
                : base(internalSession, handlerAdapter)
            {
                this.deregistrationService = deregistrationService;
            }

            /// <summary>
            /// Deregistration sends only the conversation id and ignores any caller token, so it
            /// cannot be cancelled once started.
            /// </summary>
            protected override Task<object> Deregister(ConversationId cid)
            {
                return deregistrationService
                    .SendRequestAsync<object>(cid, CancellationToken.None);
            }
        }

        // Handler adapter

        private sealed class HandlerAdapter
            : IHandlerAdapter<INotificationEvent>
        {
            private readonly IInternalSession internalSession;
            private readonly ITopicSelectorParser topicSelectorParser;
            private readonly ITopicNotificationListener topicNotificationListener;
            /// <summary>
            /// The same completion source that RegisterListenerAsync awaits; only this adapter sets
            /// a successful result on it.
            /// </summary>
            private readonly TaskCompletionSource<INotificationRegistration> taskCompletionSource;

            public HandlerAdapter(
                IInternalSession internalSession,
                ITopicSelectorParser topicSelectorParser,
                ITopicNotificationListener topicNotificationListener,
                TaskCompletionSource<INotificationRegistration> taskCompletionSource)
            {
                this.internalSession = internalSession;
                this.topicSelectorParser = topicSelectorParser;
                this.topicNotificationListener = topicNotificationListener;
                this.taskCompletionSource = taskCompletionSource;
            }

            /// <summary>
            /// TrySetResult has no effect if the task was already cancelled or faulted, so a late
            /// activation does not throw.
            /// </summary>
            public void ActivateHandler(IInternalRegistration registration)
            {
                taskCompletionSource.TrySetResult(
                    new NotificationRegistration(
                        internalSession,
                        registration,
                        topicSelectorParser));
            }

            public void RespondToHandler(INotificationEvent response)
            {
                // Descendant events are passed on without the TopicSpecification; other events
                // include it.
                if (response.IsDescendantEvent)
                {
                    topicNotificationListener.OnDescendantNotification(
                        response.TopicPath,
                        response.NotificationType);
                }
                else
                {
                    topicNotificationListener.OnTopicNotification(
                        response.TopicPath,
                        response.TopicSpecification,
                        response.NotificationType);
                }
            }

            /// <summary>
            /// Forwards close to the listener; the pending registration task is not touched here.
            /// </summary>
            public void CloseHandler()
            {
                topicNotificationListener.OnClose();
            }

            public void OnError(Exception reason)
            {
                // Before activation the error faults the registration task as an API exception.
                // Once the task is already complete, TrySetException returns false and the error
                // goes to the listener instead; an error after AddListenerAsync has returned, for
                // example, reaches listener.OnError.
                if (!taskCompletionSource.TrySetException(
                    ErrorReasonException.ToApiException(reason)))
                {
                    topicNotificationListener.OnError(
                    ErrorReasonException.LocalExceptionToErrorReason(reason));
                }
            }

            /// <summary>
            /// Session closure always goes to the listener, whatever the state of the registration
            /// task.
            /// </summary>
            public void OnSessionClosed(Exception reason)
            {
                topicNotificationListener.OnError(
                    ErrorReasonException.LocalExceptionToErrorReason(reason));
            }
        }
    }

    /// <summary>
    /// Handle returned to the caller for a live registration; every select and deselect request it
    /// sends carries that registration's conversation id.
    /// </summary>
    internal sealed class NotificationRegistration
        : INotificationRegistration
    {
        private readonly IInternalRegistration registration;
        private readonly ITopicSelectorParser topicSelectorParser;
        private readonly ConversationId conversationId;
        private readonly IServiceReference selectionService;
        private readonly IServiceReference deselectionService;

        public NotificationRegistration(
            IInternalSession internalSession,
            IInternalRegistration internalRegistration,
            ITopicSelectorParser topicSelectorParser)
        {
            if (internalSession == null) throw new ArgumentNullException("internalSession");
            this.topicSelectorParser = topicSelectorParser ?? throw new ArgumentNullException("topicSelectorParser");
            registration = internalRegistration ?? throw new ArgumentNullException("internalRegistration");
            // Cached once so each request need not query the registration.
            conversationId = internalRegistration.ConversationId;
            // Both services are resolved at construction, and the registration is then reused for
            // any number of select and deselect calls.
            selectionService = internalSession.ServiceLocator.ObtainService(
                StandardServices.TOPIC_NOTIFICATION_SELECTION);
            deselectionService = internalSession.ServiceLocator.ObtainService(
                StandardServices.TOPIC_NOTIFICATION_DESELECTION);
        }

        /// <summary>
        /// Close and CloseAsync are identical; both delegate to the internal registration.
        /// </summary>
        public Task<Object> Close()
        {
            return registration.CloseAsync();
        }

        public Task<Object> CloseAsync()
        {
            return registration.CloseAsync();
        }

        public Task<object> DeselectAsync(ITopicSelector selector)
        {
            return DeselectAsync(selector, CancellationToken.None);
        }

        /// <summary>
        /// These methods are not async, so a null selector throws ArgumentNullException directly
        /// instead of returning a faulted task.
        /// </summary>
        public Task<object> DeselectAsync(ITopicSelector selector, CancellationToken cancellationToken)
        {
            if (selector == null) throw new ArgumentNullException("selector");

            // Selector objects are converted with AsInternalSelector while the string overloads
            // use Parse; the request shape is the same either way.
            IInternalTopicSelector internalTopicSelector =
                topicSelectorParser.AsInternalSelector(selector);
            TopicNotificationSelection request =
                new TopicNotificationSelection(conversationId, internalTopicSelector);
            return deselectionService.SendRequestAsync<object>(request, cancellationToken);
        }

        public Task<object> DeselectAsync(string selector)
        {
            return DeselectAsync(selector, CancellationToken.None);
        }

        public Task<object> DeselectAsync(string selector, CancellationToken cancellationToken)
        {
            if (selector == null) throw new ArgumentNullException("selector");

            IInternalTopicSelector internalTopicSelector =
                topicSelectorParser.Parse(selector);
            TopicNotificationSelection request =
                new TopicNotificationSelection(conversationId, internalTopicSelector);
            return deselectionService.SendRequestAsync<object>(request, cancellationToken);
        }

        public Task<object> SelectAsync(ITopicSelector selector)
        {
            return SelectAsync(selector, CancellationToken.None);
        }

        /// <summary>
        /// Identical to the matching deselect overload except that the request goes to the
        /// selection service.
        /// </summary>
        public Task<object> SelectAsync(ITopicSelector selector, CancellationToken cancellationToken)
        {
            if (selector == null) throw new ArgumentNullException("selector");

            IInternalTopicSelector internalTopicSelector =
                topicSelectorParser.AsInternalSelector(selector);
            TopicNotificationSelection request =
                new TopicNotificationSelection(conversationId, internalTopicSelector);
            return selectionService.SendRequestAsync<object>(request, cancellationToken);
        }

        public Task<object> SelectAsync(string selector)
        {
            return SelectAsync(selector, CancellationToken.None);
        }

        /// <summary>
        /// String form of select; Parse turns the text into the internal selector.
        /// </summary>
        public Task<object> SelectAsync(string selector, CancellationToken cancellationToken)
        {
            if (selector == null) throw new ArgumentNullException("selector");

            IInternalTopicSelector internalTopicSelector =
                topicSelectorParser.Parse(selector);
            TopicNotificationSelection request =
                new TopicNotificationSelection(conversationId, internalTopicSelector);
            return selectionService.SendRequestAsync<object>(request, cancellationToken);
        }
    }
}
