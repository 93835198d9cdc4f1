using System;

namespace EvteNex.ClientInterface.Client.Internal.Routing
{
    /// <summary>
    /// A routing protocol between a low level router layer and a higher level feature
    /// interface which provides subscriptions.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal interface IMessageRouting
    {
        /// <summary>
        /// Invoked to request functionality.
        /// </summary>
        /// <param name="listener">The listener to which messages will be directed.</param>
        void SetListener(IMessageListener listener);
    }
}
