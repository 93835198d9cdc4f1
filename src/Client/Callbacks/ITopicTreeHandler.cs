namespace EvteNex.ClientInterface.Client.Callbacks
{
    /// <summary>
    /// Handler for the callbacks of a registration on a topic path.
    /// </summary>
    public interface ITopicTreeHandler
    {
        /// <summary>
        /// Called when the handler has been registered for the path.
        /// </summary>
        /// <param name="topicPath">The registered path.</param>
        /// <param name="registration">The registration reference.</param>
        void OnRegistered(string topicPath, IRegistration registration);

        /// <summary>
        /// Called when the handler has been closed for the path.
        /// </summary>
        /// <param name="topicPath">The registered path.</param>
        void OnClose(string topicPath);

        /// <summary>
        /// Called when an error occurred for the path.
        /// </summary>
        /// <param name="topicPath">The registered path.</param>
        /// <param name="errorReason">The reason of the error.</param>
        void OnError(string topicPath, ErrorReason errorReason);
    }
}
