namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using System;

    /// <summary>
    /// A callback for adding topics.
    /// </summary>
    [Obsolete( "Methods that use callbacks are deprecated and will be removed in a future release.Use a Task instead.", false )]
    public interface ITopicControlAddCallback : ICallback
    {
        /// <summary>
        /// Called when the operation succeeds.
        /// </summary>
        /// <param name="topicPath">The topic path that was added.</param>
        void OnTopicAdded(string topicPath);

        /// <summary>
        /// Called when the topic creation fails.
        /// </summary>
        /// <param name="topicPath">The topic path that failed to be added.</param>
        /// <param name="reason">The reason that the topic addition was rejected.</param>
        void OnTopicAddFailed(string topicPath, TopicAddFailReason reason);
    }
}
