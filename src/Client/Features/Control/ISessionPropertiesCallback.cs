namespace EvteNex.ClientInterface.Client.Features.Control
{
    using System;
    using System.Collections.Generic;

    using EvteNex.ClientInterface.Client.Callbacks;
    using EvteNex.ClientInterface.Client.Session;

    /// <summary>
    /// Callback for getting and setting session properties.
    /// </summary>
    [Obsolete( "Methods that use callbacks are deprecated and will be removed in a future release.Use a Task instead.", false )]
    public interface ISessionPropertiesCallback : ICallback
    {
        /// <summary>
        /// Called when processing a session properties request succeeds.
        /// </summary>
        /// <param name="sessionId">The session ID.</param>
        /// <param name="properties">The properties.</param>
        void OnReply(
            ISessionId sessionId,
            Dictionary<string, string> properties);

        /// <summary>
        /// Called when the session with the given session ID was not found.
        /// </summary>
        /// <param name="sessionId">The session ID.</param>
        void OnUnknownSession(ISessionId sessionId);
    }
}
