namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    using System;

    using EvteNex.ClientInterface.Client.Callbacks;

    /// <summary>
    /// Contextual callback for requesting the system authentication
    /// configuration.
    /// </summary>
    /// <typeparam name="TContext">
    /// The type of context provided when the operation was requested and
    /// will be provided to the callback when it is invoked.
    /// </typeparam>
    [Obsolete( "Methods that use contextual callbacks are deprecated and will be removed in a future release.Use a Task instead.", false )]
    public interface IConfigurationContextCallback<in TContext>
        : IContextCallback<TContext>
    {
        /// <summary>
        /// Called when a successful response is received to the configuration
        /// request.
        /// </summary>
        /// <param name="context">The user-specified context object.</param>
        /// <param name="configuration">
        /// The system authentication configuration. This will never be
        /// <code>null</code>.
        /// </param>
        void OnReply(
            TContext context,
            ISystemAuthenticationConfiguration configuration);
    }
}
