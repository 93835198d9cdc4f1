namespace EvteNex.ClientInterface.Client.Features
{
    using System;

    /// <summary>
    /// Callback interface for receiving topic add/remove notifications.
    /// If a topic is "closed", then it has been removed, or the registration
    /// has been removed.  Thus the callback is no longer registered.
    /// <p>
    /// This type does not support contextual callbacks as of v4.8.
    /// </p>
    /// </summary>
    [Obsolete( "This interface is only used by deprecated methods and will beremoved in a future release.", false )]
    public interface ITopicTreeHandler
    {
        /// <summary>
        /// Called when the callback is registered with the given path.
        /// </summary>
        /// <param name="topicPath">The topic path.</param>
        /// <param name="registeredHandler">
        /// The handler for the registered callback. Once you no longer want to
        /// be informed of topic add or remove notifications, you can close the
        /// callback through calling
        /// <see cref="IRegisteredHandler#close()" />.
        /// </param>
        void OnActive(string topicPath, IRegisteredHandler registeredHandler);

        /// <summary>
        /// Called when the callback is closed. The will be no further callbacks
        /// for this registration.
        /// </summary>
        /// <param name="topicPath">The topic path.</param>
        void OnClose(string topicPath);
    }
}
