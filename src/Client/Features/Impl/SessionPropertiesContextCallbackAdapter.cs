namespace EvteNex.ClientInterface.Client.Features.Impl
{
    using System.Collections.Generic;

    using EvteNex.ClientInterface.Client.Callbacks;
    using EvteNex.ClientInterface.Client.Features.Control;
    using EvteNex.ClientInterface.Client.Features.Control.Clients;
    using EvteNex.ClientInterface.Client.Session;

    /// <summary>
    /// Internal class allowing non-contextualized callbacks to be used with contextualized callbacks.
    /// </summary>
    /// <remarks>
    /// This class is created internally where it is required and does not need to be created by API users.
    /// </remarks>
    internal class SessionPropertiesContextCallbackAdapter
        : ISessionPropertiesContextCallback<ISessionPropertiesCallback>
    {
        /// <seealso cref="ISessionPropertiesContextCallback{TC}.OnReply(TC, ISessionId, Dictionary&lt;string, string>)"/>
        public void OnReply(ISessionPropertiesCallback context, ISessionId sessionId, Dictionary<string, string> properties)
        {
            // The properties dictionary is passed through as the same reference, so changes made
            // by the callee are seen by the caller.
            context.OnReply(sessionId, properties);
        }

        /// <seealso cref="ISessionPropertiesContextCallback{TC}.OnUnknownSession(TC, ISessionId)"/>
        public void OnUnknownSession(ISessionPropertiesCallback context, ISessionId sessionId)
        {
            // context must be non-null. The session ID is forwarded unchanged.
            context.OnUnknownSession(sessionId);
        }

        /// <seealso cref="IContextCallback{TContext}.OnError(TContext, ErrorReason)"/>
        public void OnError(ISessionPropertiesCallback context, ErrorReason errorReason)
        {
            context.OnError(errorReason);
        }
    }
}
