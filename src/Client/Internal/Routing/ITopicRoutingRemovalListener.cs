namespace EvteNex.ClientInterface.Client.Internal.Routing
{
    /// <summary>
    /// Listen for deletions.
    /// </summary>
    internal interface ITopicRoutingRemovalListener
    {
        /// <summary>
        /// Notify of a topic removal.
        /// </summary>
        /// <param name="topicPath">The removed topic path</param>
        void OnTopicRemoved(string topicPath);
    }
}
