using System;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.Client.Features.Control
{
    /// <summary>
    /// Interface to abstract the function of a topic-keyed Value cache. This is purely
    /// a convenience implementation detail. This does not provide any thread handling
    /// functions and it is the responsibility of the client to appropriately control
    /// access to any implementation of this interface where required.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal interface ITopicUpdateValueCache
    {
        /// <param name="topicPath">The topic path to find the value for.</param>
        /// <returns>The Value associated with the given,
        /// <paramref name="topicPath"/> or <tt>null</tt> if there is no Value for that
        /// <paramref name="topicPath"/>
        /// .</returns>
        object Get(string topicPath);

        /// <summary>
        /// Put a Value for the given topic path.
        /// </summary>
        /// <param name="topicPath">The topic path to store the Value for.</param>
        /// <param name="newValue">The Value to store for the given topic path.</param>
        /// <returns>The previous Value stored for the topic path. This will be null
        /// if no previous Value was recorded.</returns>
        object Put(string topicPath, object newValue);

        /// <summary>
        /// Remove a cached Value for a topic.
        /// </summary>
        /// <param name="topicPath">The topic to remove the Value for.</param>
        /// <returns>The Value which was removed.</returns>
        object Remove(string topicPath);

        /// <summary>
        /// Remove cached values for the topics specified. The selector
        /// applies only to deltas which have been sent for value based
        /// topics.
        /// </summary>
        /// <param name="selector">The topics for which to remove cached values.</param>
        void Remove(ITopicSelector selector);

        /// <summary>
        /// Remove all cached topic values.
        /// </summary>
        void Clear();
    }
}
