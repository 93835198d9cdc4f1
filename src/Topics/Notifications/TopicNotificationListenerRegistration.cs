/*
 * Sets up topic notification listeners on a session. The constructor registers inbound services
 * for topic and descendant notification events, which acknowledge each message and pass it to the
 * conversation named by its id. RegisterListenerAsync opens a conversation whose ResponseHandler
 * wraps a HandlerAdapter and marks it active. It then waits until the adapter produces a
 * NotificationRegistration, an error fails the wait, or the token cancels it. Events then reach
 * the listener through the adapter, and the ResponseHandler's deregistration sends the
 * conversation id to a separate service.
 */
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Internal.Services;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.TopicSelectors;
using EvteNex.ClientInterface.V4StackClient.Session;
using System;
using System.Threading;
using System.Threading.Tasks;
using static EvteNex.ClientInterface.Client.Internal.Services.AbstractRegistration;
using static EvteNex.ClientInterface.Services.ErrorReasonException;
using static EvteNex.ClientInterface.Services.Definition.StandardServices;

namespace EvteNex.ClientInterface.Topics.Notifications
{
  using static System.Threading.CancellationTokenSource;

  /// <summary>
  /// Registers topic notification registrations.
  /// </summary>
  internal sealed class TopicNotificationListenerRegistration
      : AbstractRegistration
  {
    /// <summary>
    /// Topic selector parser.
    /// </summary>
    private readonly ITopicSelectorParser topicSelectorParser;

    /// <summary>
    /// Creates a new topic notification listener registration.
    /// </summary>
    /// <param name="internalSession">Underlying session.</param>
    /// <param name="serviceRegistry">Service registry.</param>
    /// <param name="topicSelectorParser">Topic selector parser.</param>
    public TopicNotificationListenerRegistration(
        IInternalSession internalSession,
        IServiceRegistry serviceRegistry,
        ITopicSelectorParser topicSelectorParser)
        : base(internalSession)
    {
      // Object.Equals with null is a plain null check on the registry.
      if (Equals(serviceRegistry, null))
      {
        throw new ArgumentNullException(nameof(serviceRegistry));
      }
      this.topicSelectorParser = topicSelectorParser 
          ?? throw new ArgumentNullException(nameof(topicSelectorParser));

      // Responds with null before casting, so the sender is answered even if the request is not a
      // TopicNotificationEvent and the cast then throws.
      serviceRegistry.Add(TOPIC_NOTIFICATION_EVENTS, new Service(
          (session, request, callback) =>
          {
            callback.Respond(null);
            var @event = (TopicNotificationEvent)request;
            session.Conversations.RespondIfPresent(
                conversationId: @event.ConversationId,
                response: @event);
          }));

      // Same routing for descendant events, keyed by the event's own conversation id.
      serviceRegistry.Add(TOPIC_DESCENDANT_EVENTS, new Service(
          (session, request, callback) =>
          {
            callback.Respond(null);
            var @event = (TopicDescendantEvent)request;
            session.Conversations.RespondIfPresent(
                conversationId: @event.ConversationId,
                response: @event);
          }));
    }

    /// <inheritdoc/>
    public async Task<INotificationRegistration>
        RegisterListenerAsync(
            ITopicNotificationListener listener,
            CancellationToken cancellationToken)
    {
      // Completed only by the adapter's ActivateHandler (result), its OnError (exception) or the
      // token callback (cancellation); the method awaits it below.
      var taskCompletionSource =
          new TaskCompletionSource<
              INotificationRegistration>();

      // If the token is already cancelled, the callback runs at once and cancels the source, yet
      // the conversation below is still opened; the registration is disposed in the finally block.
      var cancellation = cancellationToken.Register(
          () => taskCompletionSource.TrySetCanceled(cancellationToken));

      var handlerAdapter = new HandlerAdapter(
          InternalSession,
          topicSelectorParser,
          listener,
          taskCompletionSource);

      var conversations = InternalSession.Conversations;

      // Fetched on each call and handed to the ResponseHandler for its Deregister override.
      var deregistrationService = InternalSession.ServiceLocator.ObtainService(
          TOPIC_NOTIFICATION_DEREGISTRATION);

      // The returned id is needed straight away to send ResponseHandlerState.ACTIVE to this same
      // conversation.
      var conversationId = conversations.NewConversation(
          new ResponseHandler(
              InternalSession, handlerAdapter, deregistrationService));

      // Activate this registration so it can receive messages
      InternalSession.Conversations.RespondIfPresent(
          conversationId: conversationId,
          response: ResponseHandlerState.ACTIVE);

      try
      {
        // The awaited value is the NotificationRegistration built in ActivateHandler;
        // ConfigureAwait(false) avoids resuming on the caller's context.
        return await taskCompletionSource.Task.ConfigureAwait(false);
      }
      finally
      {
        // Releases the token callback whether the wait ended with a result, an exception or a
        // cancellation.
        cancellation.Dispose();
      }
    }

    /// <summary>
    /// Response handler.
    /// </summary>
    private sealed class ResponseHandler
    : AbstractHandlerResponseHandler<INotificationEvent>
    {
      /// <summary>
      /// Service used to deregister the registration.
      /// </summary>
      private readonly IServiceReference deregistrationService;

      /// <summary>
      /// Creates a new <see cref="ResponseHandler"/>.
      /// </summary>
      /// <param name="internalSession">Underlying session.</param>
      /// <param name="handlerAdapter">Handler adapter.</param>
      /// <param name="deregistrationService">Service used to deregister the registration.</param>
      public ResponseHandler(
          IInternalSession internalSession,
          IHandlerAdapter<INotificationEvent> handlerAdapter,
          IServiceReference deregistrationService)
          : base(internalSession, handlerAdapter)
      {
        this.deregistrationService = deregistrationService;
      }

      /// <summary>
      /// Sends the bare conversation id with CancellationToken.None, so deregistration cannot be
      /// cancelled by a caller's token.
      /// </summary>
      protected override Task<object> Deregister(ConversationId cid)
      {
        return deregistrationService.SendRequestAsync<object>(
            cid, CancellationToken.None);
      }
    }

    /// <summary>
    /// Handler adapter for topic notification registration.
    /// </summary>
    private sealed class HandlerAdapter
        : IHandlerAdapter<INotificationEvent>
    {
      /// <summary>
      /// Internal session.
      /// </summary>
      private readonly IInternalSession internalSession;

      /// <summary>
      /// Topic selector parser.
      /// </summary>
      private readonly ITopicSelectorParser topicSelectorParser;

      /// <summary>
      /// Topic notification listener.
      /// </summary>
      private readonly ITopicNotificationListener topicNotificationListener;

      /// <summary>
      /// Task completion source used to await activation of the
      /// registration.
      /// </summary>
      private readonly TaskCompletionSource<
          INotificationRegistration> taskCompletionSource;

      public HandlerAdapter(
          IInternalSession internalSession,
          ITopicSelectorParser topicSelectorParser,
          ITopicNotificationListener topicNotificationListener,
          TaskCompletionSource<
            INotificationRegistration> taskCompletionSource)
      {
        this.internalSession = internalSession;
        this.topicSelectorParser = topicSelectorParser;
        this.topicNotificationListener = topicNotificationListener;
        this.taskCompletionSource = taskCompletionSource;
      }

      /// <summary>
      /// TrySetResult leaves the source as it is when cancellation or an error has already
      /// completed it before activation.
      /// </summary>
      public void ActivateHandler(IInternalRegistration registration)
      {
        taskCompletionSource.TrySetResult(
            new NotificationRegistration(
                internalSession,
                registration,
                topicSelectorParser));
      }

      /// <summary>
      /// IsDescendantEvent picks the callback; descendant notifications pass only the path and
      /// notification type, with no topic specification.
      /// </summary>
      public void RespondToHandler(INotificationEvent response)
      {
        if (response.IsDescendantEvent)
        {
          topicNotificationListener.OnDescendantNotification(
            topicPath: response.TopicPath,
            notificationType: response.NotificationType);
        }
        else
        {
          topicNotificationListener.OnTopicNotification(
            topicPath: response.TopicPath,
            topicSpecification: response.TopicSpecification,
            notificationType: response.NotificationType);
        }
      }

      /// <summary>
      /// Only notifies the listener; no task state changes here.
      /// </summary>
      public void CloseHandler()
      {
        topicNotificationListener.OnClose();
      }

      /// <summary>
      /// Before activation the error fails the awaiting task as an API exception. Once the source
      /// is already completed, by a result, a cancellation or an earlier error, TrySetException
      /// returns false and the error goes to the listener instead.
      /// </summary>
      public void OnError(Exception reason)
      {
        if (!taskCompletionSource.TrySetException(
            ToApiException(reason)))
        {
          topicNotificationListener.OnError(
              LocalExceptionToErrorReason(reason));
        }
      }

      /// <summary>
      /// Unlike OnError, this never touches the task completion source, so the listener is told
      /// whether or not activation has happened.
      /// </summary>
      public void OnSessionClosed(Exception reason)
      {
        topicNotificationListener.OnError(
            LocalExceptionToErrorReason(reason));
      }
    }
  }
}
