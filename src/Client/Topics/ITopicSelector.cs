using System;
namespace EvteNex.ClientInterface.Client.Topics
{
    /// <summary>
    ///     A topic selector is a rule that selects which topics are to be subscribed (or which
    ///     topics a message filter is to apply).
    /// </summary>
    [Obsolete("Topic selectors are now deprecated and will be removed in a future release. Use string expressions instead.", false)]
    public interface ITopicSelector
    {
        /// <summary>
        ///     Gets the type of the topic selector.
        /// </summary>
        TopicSelectorType Type { get; }

        /// <summary>
        ///     Gets the topic selector expression as a string.
        /// </summary>
        string Expression { get; }

        /// <summary>
        ///     Gets any initial topic path prefix, or empty topic path if there is no prefix.
        /// </summary>
        string PathPrefix { get; }

        /// <summary>
        ///     Returns <code>true</code> if the supplied topic is selected by the selector.
        /// </summary>
        /// <param name="topicPath">topicPath</param>
        /// <returns><code>true</code>if the supplied topic is selected by the selector.</returns>
        bool Selects(string topicPath);
    }
}
