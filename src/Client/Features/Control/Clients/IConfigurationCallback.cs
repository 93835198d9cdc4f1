namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    using System;

    using EvteNex.ClientInterface.Client.Callbacks;

    /// <summary>
    /// Callback for requesting the system authentication configuration.
    /// </summary>
    [Obsolete( "Methods that use callbacks are deprecated and will be removed in a future release.Use a Task instead.", false )]
    public interface IConfigurationCallback : ICallback
    {
        /// <summary>
        /// Called when a successful response is received to the configuration
        /// request.
        /// </summary>
        /// <param name="configuration">
        /// The system authentication configuration. This will never be
        /// <code>null</code>.
        /// </param>
        void OnReply(
            ISystemAuthenticationConfiguration configuration);
    }
}
