namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// The type of a topic selection.
    /// </summary>
    public enum TopicSelectionType
    {
        /// <summary>
        /// The selected topics are subscribed to.
        /// </summary>
        SELECT = 0,

        /// <summary>
        /// The selected topics are unsubscribed from.
        /// </summary>
        DESELECT = 1
    }
}
