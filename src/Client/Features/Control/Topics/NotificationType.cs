namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// The type of a topic notification. It is sent as one byte, its underlying value; only the
    /// values 0 to 3 are valid.
    /// </summary>
    public enum NotificationType : byte
    {
        /// <summary>
        /// The topic was added.
        /// </summary>
        ADDED = 0,

        /// <summary>
        /// An existing topic was selected by the listener.
        /// </summary>
        SELECTED = 1,

        /// <summary>
        /// The topic was removed.
        /// </summary>
        REMOVED = 2,

        /// <summary>
        /// The topic is no longer selected by the listener.
        /// </summary>
        DESELECTED = 3
    }
}
