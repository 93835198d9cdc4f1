namespace EvteNex.ClientInterface.Client.Callbacks
{
    using System;

    using NLog;

    /// <summary>
    /// Callback for streamed responses that include a specified context.
    /// If a method can return more than one response, a different method
    /// will be invoked for each response. Once all responses have been received,
    /// the <see cref="OnClose(TContext)" />method will be called.
    /// </summary>
    /// <typeparam name="TContext">
    /// The type of context provided when the operation was requested and
    /// will be provided to the callback when it is invoked.
    /// </typeparam>
    [Obsolete( "Methods that use contextual callbacks are deprecated and will be removed in a future release.Use a Task instead.", false )]
    public interface IContextStream<in TContext> : IContextCallback<TContext>
    {
        /// <summary>
        /// Called when the stream is closed, as a result of either success or failure.
        /// </summary>
        /// <param name="context">The user-specified context object.</param>
        void OnClose(TContext context);
    }

    /// <summary>
    /// Default implementation of a stream with context.
    /// </summary>
    /// <typeparam name="TContext">
    /// The type of context provided when the operation was requested and
    /// will be provided to the callback when it is invoked.
    /// </typeparam>
    public class DefaultContextStream<TContext>
        : DefaultContextCallback<TContext>, IContextStream<TContext>
    {
        /// <summary>
        /// The logger used to log messages for this class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <seealso cref="IContextStream{TContext}.OnClose(TContext)"/>
        public virtual void OnClose(TContext context)
        {
            // Passing this as the first argument labels the message with the instance's
            // ToString(), so a subclass that overrides ToString() changes how its closes are
            // identified. The message is built only if Debug is enabled for this class's logger.
            LOG.Debug(
                "{0} - Stream closed : Context={1}.",
                this,
                context);
        }
    }
}
