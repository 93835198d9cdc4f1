namespace EvteNex.ClientInterface.Client.Types
{
    /// <summary>
    /// Permissions that are granted with reference to a path.
    /// </summary>
    public enum PathPermission : byte
    {
        /// <summary>
        /// Permission to read a topic.
        /// </summary>
        READ_TOPIC = 0,

        /// <summary>
        /// Permission to update a topic.
        /// </summary>
        UPDATE_TOPIC = 1,

        /// <summary>
        /// Permission to modify a topic.
        /// </summary>
        MODIFY_TOPIC = 2,

        /// <summary>
        /// Permission to send to a message handler.
        /// </summary>
        SEND_TO_MESSAGE_HANDLER = 3,

        /// <summary>
        /// Permission to send to a session.
        /// </summary>
        SEND_TO_SESSION = 4,

        /// <summary>
        /// Permission to select a topic.
        /// </summary>
        SELECT_TOPIC = 5,

        /// <summary>
        /// Permission to query obsolete time series events.
        /// </summary>
        QUERY_OBSOLETE_TIME_SERIES_EVENTS = 6,

        /// <summary>
        /// Permission to edit time series events.
        /// </summary>
        EDIT_TIME_SERIES_EVENTS = 7,

        /// <summary>
        /// Permission to edit own time series events.
        /// </summary>
        EDIT_OWN_TIME_SERIES_EVENTS = 8,

        /// <summary>
        /// Permission to acquire a lock.
        /// </summary>
        ACQUIRE_LOCK = 9,

        /// <summary>
        /// Unknown path permission.
        /// </summary>
        UNKNOWN_PATH_PERMISSION = 10,

        /// <summary>
        /// Permission to expose a branch.
        /// </summary>
        EXPOSE_BRANCH = 11,
    }
}
