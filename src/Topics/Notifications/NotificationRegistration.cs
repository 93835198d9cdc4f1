/*
 * Handle for one active topic notification registration, tied to the conversation of the
 * underlying registration. Select and deselect calls put a selector expression and that
 * conversation id into a TopicNotificationSelection and send it through one of two services
 * fetched from the session at construction. The select and deselect paths differ only in which
 * service receives the request. Closing is delegated to the underlying registration.
 */
using EvteNex.ClientInterface.Client.Callbacks;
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
using static EvteNex.ClientInterface.Services.Definition.StandardServices;

namespace EvteNex.ClientInterface.Topics.Notifications
{
  /// <summary>
  /// This class represents a topic notification registration.
  /// </summary>
  internal sealed class NotificationRegistration
      : INotificationRegistration, IRegistration
  {
    /// <summary>
    /// Registration.
    /// </summary>
    private readonly IInternalRegistration registration;

    /// <summary>
    /// Topic selector parser.
    /// </summary>
    private readonly ITopicSelectorParser topicSelectorParser;

    /// <summary>
    /// Conversation ID of this registration.
    /// </summary>
    private readonly ConversationId conversationId;

    /// <summary>
    /// Service reference for topic selection.
    /// </summary>
    private readonly IServiceReference selectionService;

    /// <summary>
    /// Service reference for topic deselection.
    /// </summary>
    private readonly IServiceReference deselectionService;

    /// <summary>
    /// Creates a new topic notification registration.
    /// </summary>
    /// <param name="internalSession">Underlying session.</param>
    /// <param name="internalRegistration">Underlying registration.</param>
    /// <param name="topicSelectorParser">Topic selector parser.</param>
    public NotificationRegistration(
        IInternalSession internalSession,
        IInternalRegistration internalRegistration,
        ITopicSelectorParser topicSelectorParser)
    {
      // The session is checked even though it is not stored; it is used only below to look up the
      // two services.
      if (internalSession == null)
      {
        throw new ArgumentNullException(nameof(internalSession));
      }
      this.topicSelectorParser = topicSelectorParser
          ?? throw new ArgumentNullException(nameof(topicSelectorParser));
      registration = internalRegistration
          ?? throw new ArgumentNullException(
              nameof(internalRegistration));

      // Read after the null check, so a null registration fails with ArgumentNullException; every
      // later select or deselect request carries this id.
      conversationId = internalRegistration.ConversationId;
      // Both service references are obtained once here and reused for every call.
      selectionService = internalSession.ServiceLocator.ObtainService(
          TOPIC_NOTIFICATION_SELECTION);
      deselectionService = internalSession.ServiceLocator.ObtainService(
          TOPIC_NOTIFICATION_DESELECTION);
    }

    /// <inheritdoc/>
    public Task<object> CloseAsync()
    {
      return registration.CloseAsync();
    }

    [Obsolete("INTERNAL: Will be removed in a future release.")]
    public Task<object> DeselectAsync(ITopicSelector selector)
    {
      return DeselectAsync(selector, CancellationToken.None);
    }

    [Obsolete("INTERNAL: Will be removed in a future release.")]
    public Task<object> DeselectAsync(
        ITopicSelector selector,
        CancellationToken cancellationToken)
    {
      // The null check comes before the parser, so a null selector never reaches
      // AsInternalSelector.
      if (selector == null)
      {
        throw new ArgumentNullException(nameof(selector));
      }

      // The parser turns the selector into its internal form, and only its Expression string is
      // sent.
      var internalTopicSelector = topicSelectorParser.AsInternalSelector(selector);

      var data = new TopicNotificationSelection(
          conversationId: conversationId,
          topicSelector: internalTopicSelector.Expression);

      return deselectionService.SendRequestAsync<object>(
          data, cancellationToken);
    }

    public Task<object> DeselectAsync(string selector)
    {
      return DeselectAsync(selector, CancellationToken.None);
    }

    public Task<object> DeselectAsync(
        string selector,
        CancellationToken cancellationToken)
    {
      // The string overloads send the selector text unchanged with no local parsing, so a
      // malformed expression is not caught here.
      if (selector == null)
      {
        throw new ArgumentNullException(nameof(selector));
      }

      var data = new TopicNotificationSelection(
          conversationId: conversationId,
          topicSelector: selector);

      // The returned task is the service request itself; honouring the token is left to
      // SendRequestAsync.
      return deselectionService.SendRequestAsync<object>(
          data, cancellationToken);
    }

    [Obsolete("INTERNAL: Will be removed in a future release.")]
    public Task<object> SelectAsync(ITopicSelector selector)
    {
      return SelectAsync(selector, CancellationToken.None);
    }

    [Obsolete("INTERNAL: Will be removed in a future release.")]
    public Task<object> SelectAsync(
        ITopicSelector selector,
        CancellationToken cancellationToken)
    {
      if (selector == null)
      {
        throw new ArgumentNullException(nameof(selector));
      }

      // Same conversion as the deselect path; the ITopicSelector overloads differ only in the
      // target service.
      var internalTopicSelector = topicSelectorParser.AsInternalSelector(selector);

      var data = new TopicNotificationSelection(
          conversationId: conversationId,
          topicSelector: internalTopicSelector.Expression);

      return selectionService.SendRequestAsync<object>(
          data, cancellationToken);
    }

    public Task<object> SelectAsync(string selector)
    {
      return SelectAsync(selector, CancellationToken.None);
    }

    public Task<object> SelectAsync(
        string selector,
        CancellationToken cancellationToken)
    {
      if (selector == null)
      {
        throw new ArgumentNullException(nameof(selector));
      }

      // Builds the same TopicNotificationSelection as deselection; only the service reference
      // marks it as a select.
      var data = new TopicNotificationSelection(
          conversationId: conversationId,
          topicSelector: selector);

      return selectionService.SendRequestAsync<object>(
          data, cancellationToken);
    }
  }
}
