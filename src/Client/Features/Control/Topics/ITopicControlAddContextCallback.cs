namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using System;

    /// <summary>
    /// A contextualized callback for adding topics.
    /// </summary>
    /// <typeparam name="TContext">
    /// The type of the user-specified context object.
    /// </typeparam>
    [Obsolete( "Methods that use contextual callbacks are deprecated and will be removed in a future release.Use a Task instead.", false )]
    public interface ITopicControlAddContextCallback<in TContext> : IContextCallback<TContext>
    {
        /// <summary>
        /// Called when the operation succeeds.
        /// </summary>
        /// <param name="context">The user-specified context object.</param>
        /// <param name="topicPath">The topic path that was added.</param>
        void OnTopicAdded(TContext context, string topicPath);

        /// <summary>
        /// Called when the topic creation fails.
        /// </summary>
        /// <param name="context">The user-specified context object.</param>
        /// <param name="topicPath">The topic path that failed to be added.</param>
        /// <param name="reason">The reason that the topic addition was rejected.</param>
        void OnTopicAddFailed(
            TContext context, string topicPath, TopicAddFailReason reason);
    }
}
