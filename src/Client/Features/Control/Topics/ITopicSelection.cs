using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// A topic selection of a session: a topic selector, and whether the topics it selects are
    /// subscribed to or unsubscribed from.
    /// </summary>
    public interface ITopicSelection
    {
        /// <summary>
        /// Gets the type of the selection.
        /// </summary>
        TopicSelectionType Type { get; }

        /// <summary>
        /// Gets the topic selector.
        /// </summary>
        ITopicSelector Selector { get; }
    }
}
