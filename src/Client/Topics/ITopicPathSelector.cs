using System;
namespace EvteNex.ClientInterface.Client.Topics
{
    /// <summary>
    ///     A topic selector that represents exactly one topic path.
    /// </summary>
    [Obsolete("Topic selectors are now deprecated and will be removed in a future release. Use string expressions instead.", false)]
    public interface ITopicPathSelector : ITopicSelector
    {
        /// <summary>
        ///     Gets the topic path.
        /// </summary>
        string Path { get; }
    }
}
