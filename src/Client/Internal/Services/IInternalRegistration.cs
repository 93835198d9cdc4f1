using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.Client.Internal.Services
{
    /// <summary>
    ///     Internal container for managing lifetime of handlers.
    /// </summary>
    internal interface IInternalRegistration : IRegisteredHandler
    {
        /// <summary>
        ///     Gets the conversation id.
        /// </summary>
        ConversationId ConversationId { get; }

        /// <summary>
        ///     Closes and disposes of the handler.
        /// </summary>
        Task<object> CloseAsync();
    }

    /// <summary>
    ///     Handler registration helpers for missing topic notifications.
    /// </summary>
    internal interface IMissingTopicHandlerRegistration
    {
        /// <summary>
        ///     Register a missing topic notification stream.
        /// </summary>
        /// <param name="stream">The notification stream.</param>
        /// <param name="topicPath">The topic path.</param>
        /// <param name="cancellationToken">Cancellation token to cancel the request.</param>
        Task<IRegistration> RegisterAsync(string topicPath, IMissingTopicNotificationStream stream,
            CancellationToken cancellationToken);
    }

    /// <summary>
    ///     Handler registration helpers for queue events.
    /// </summary>
    internal interface IQueueEventHandlerRegistration
    {
        /// <summary>
        ///     Registers a message queue event handler
        /// </summary>
        /// <param name="handler">The message queue event handler.</param>
        void RegisterQueueEventHandler(IQueueEventHandler handler);

        /// <summary>
        ///     Registers a <see cref="IQueueEventStream"/>.
        /// </summary>
        /// <param name="handler">The message queue event handler.</param>
        /// <param name="cancellationToken">Cancellation token to cancel the request.</param>
        Task<IRegistration> RegisterAsync(IQueueEventStream handler, CancellationToken cancellationToken);
    }

    /// <summary>
    ///     Handler registration helper for registering session properties streams and handlers.
    /// </summary>
    internal interface ISessionPropertiesRegistration
    {
        /// <summary>
        ///     Registers a session properties handler on a <see cref="IClientControl"/> feature.
        /// </summary>
        /// <param name="control">A client control object.</param>
        /// <param name="requiredProperties">Gets the list of required session properties.</param>
        /// <param name="listener">The session properties listener.</param>
        [System.Obsolete("INTERNAL: Will be removed in a future release.", false)]
        void Register(IClientControl control, List<string> requiredProperties,
            ISessionPropertiesListener listener);

        /// <summary>
        ///     Registers a session event handler on a <see cref="IClientControl"/> feature.
        /// </summary>
        /// <param name="parameters">The control registration parameters including session property filters.</param>
        /// <param name="listener">The session event listener.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the request.</param>
        Task<IRegistration> RegisterAsync(ISessionEventParameters parameters, ISessionEventStream listener,
            CancellationToken cancellationToken);
    }
}
