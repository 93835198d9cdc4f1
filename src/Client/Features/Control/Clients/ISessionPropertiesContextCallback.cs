namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    using System;
    using System.Collections.Generic;

    using EvteNex.ClientInterface.Client.Callbacks;
    using EvteNex.ClientInterface.Client.Session;

    /// <summary>
    /// Callback for getting and setting session properties.
    /// </summary>
    /// <typeparam name="TC">
    /// The type of context provided when the operation was requested and
    /// will be provided to the callback when it is invoked.
    /// </typeparam>
    [Obsolete( "Methods that use contextual callbacks are deprecated and will be removed in a future release.Use a Task instead.", false )]
    public interface ISessionPropertiesContextCallback<TC> : IContextCallback<TC>
    {
        /// <summary>
        /// Called when processing a session properties request succeeds.
        /// </summary>
        /// <param name="context">The user-specified context object.</param>
        /// <param name="sessionId">The session ID.</param>
        /// <param name="properties">The properties.</param>
        void OnReply(
            TC context,
            ISessionId sessionId,
            Dictionary<string, string> properties);

        /// <summary>
        /// Called when the session with the given session ID was not found.
        /// </summary>
        /// <param name="context">The user-specified context object.</param>
        /// <param name="sessionId">The session ID.</param>
        void OnUnknownSession(
            TC context,
            ISessionId sessionId);
    }
}
