namespace EvteNex.ClientInterface.Client.Features
{
    using System;

    using NLog;

    /// <summary>
    /// Interface for the callback of a ping request.
    /// </summary>
    [Obsolete( "Methods that use callbacks are deprecated and will be removed in a future release.Use a Task instead.", false )]
    public interface IPingCallback : ICallback
    {
        /// <summary>
        /// Invoked when a ping response is received.
        /// </summary>
        /// <param name="details">The ping details.</param>
        void OnPingResponse(IPingDetails details);
    }

    /// <summary>
    /// Default implementation of a callback for a ping request.
    /// </summary>
    public class PingCallbackDefault : CallbackDefault, IPingCallback
    {
        /// <summary>
        /// The logger used to log messages for this class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <seealso cref="IPingCallback.OnPingResponse(IPingDetails)"/>
        public virtual void OnPingResponse(IPingDetails details)
        {
            // Logged at Debug, so a ping reply produces no output unless Debug is enabled for this
            // class's logger.
            LOG.Debug(
                "{0} - Ping response : {1}.",
                this, details);
        }
    }
}
