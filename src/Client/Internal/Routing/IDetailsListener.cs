namespace EvteNex.ClientInterface.Client.Internal.Routing;

using EvteNex.ClientInterface.Client.Topics;

/// <summary>
/// Internal interface for listeners registered to receive topic details requests from
/// remote servers.
/// </summary>
internal interface IDetailsListener
{
    /// <summary>
    /// Invoked when an outbound request to get topic details has returned successfully.
    /// </summary>
    /// <param name="topicPath">The topic path of the topic whose details have been requested.</param>
    /// <param name="topicType">The type of the topic.</param>
    /// <param name="schema">The details of the topic, which can then be used to create a topic of that type.</param>
    void OnDetailsReceived(string topicPath, TopicType topicType, ITopicDetailsSchema schema);
}
