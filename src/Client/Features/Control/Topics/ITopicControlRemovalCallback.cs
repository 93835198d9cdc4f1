namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using System;

    using EvteNex.ClientInterface.Client.Callbacks;

    /// <summary>
    /// A callback for removing topics.
    /// </summary>
    [Obsolete( "Methods that use callbacks are deprecated and will be removed in a future release.Use a Task instead.", false )]
    public interface ITopicControlRemovalCallback : ICallback
    {
        /// <summary>
        /// Called when topics have been successfully removed.
        /// </summary>
        void OnTopicsRemoved();
    }
}
