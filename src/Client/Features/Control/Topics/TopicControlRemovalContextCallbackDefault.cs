namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using NLog;

    using EvteNex.ClientInterface.Client.Callbacks;

    /// <summary>
    /// A default implementation of a contextual callback for removing topics.
    /// </summary>
    /// <typeparam name="TContext">
    /// The type of the user-specified context.
    /// </typeparam>
    public class TopicControlRemovalContextCallbackDefault<TContext>
        : DefaultContextCallback<TContext>, ITopicControlRemovalContextCallback<TContext>
    {
        /// <summary>
        /// The logger used to log messages for this class.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <seealso cref="ITopicControlRemovalContextCallback{TContext}#OnTopicsRemoved(TContext)"/>
        public virtual void OnTopicsRemoved(TContext context)
        {
            // The context is the only per-request detail available here.
            LOG.Debug(
                "{0} - Removed topic(s), Context={1}.",
                this, context);
        }
    }
}
