using System;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// This interface is deprecated and no longer used
    /// </summary>
    [Obsolete("Deprecated since 6.12. Use IClientControl.SetQueueEventHandlerAsync instead. This interface will be removed in a future release.")]
    public interface IQueueEventHandler : IServerHandler
    {
        /// <summary>
        /// The client has a full message queue.
        /// </summary>
        /// <param name="client">The client session identifier.</param>
        /// <param name="policy">The active topic update policy.</param>
        void OnUpperThresholdCrossed(Client.Session.ISessionId client, IMessageQueuePolicy policy);

        /// <summary>
        /// The client has an empty message queue.
        /// </summary>
        /// <param name="client">The client session identifier.</param>
        /// <param name="policy">The active topic update policy.</param>
        void OnLowerThresholdCrossed(Client.Session.ISessionId client, IMessageQueuePolicy policy);
    }

    /// <summary>
    /// Interface for queue event handlers.
    /// </summary>
    /// <seealso cref="Callbacks.IStream" />
    public interface IQueueEventStream : Callbacks.IStream
    {
        /// <summary>
        /// The client has a full message queue.
        /// </summary>
        /// <param name="client">The client session identifier.</param>
        /// <param name="policy">The active topic update policy.</param>
        void OnUpperThresholdCrossed(Client.Session.ISessionId client, IMessageQueuePolicy policy);

        /// <summary>
        /// The client has an empty message queue.
        /// </summary>
        /// <param name="client">The client session identifier.</param>
        /// <param name="policy">The active topic update policy.</param>
        void OnLowerThresholdCrossed(Client.Session.ISessionId client, IMessageQueuePolicy policy);
    }
}
