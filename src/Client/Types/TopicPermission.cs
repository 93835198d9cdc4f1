using System;

namespace EvteNex.ClientInterface.Client.Types
{
    /// <summary>
    /// Deprecated since 6.5. Replaced by the equivalent <see cref="PathPermission"/>, as to prevent confusion regarding
    /// Topic Paths and message Paths
    /// 
    /// Enumeration of permissions on topics.
    /// </summary>
    [Obsolete("Deprecated since 6.5. Replaced by the equivalent PathPermission, " +
                "as to prevent confusion regarding " +
                "Topic Paths and message Paths")]
    public enum TopicPermission : byte
    {
        /// <summary>Permission to read a topic.</summary>
        READ_TOPIC,

        /// <summary>Permission to update a topic.</summary>
        UPDATE_TOPIC,

        /// <summary>Permission to modify (update and create) a topic.</summary>
        MODIFY_TOPIC,

        /// <summary>Permission to send a message to a message handler.</summary>
        SEND_TO_MESSAGE_HANDLER,

        /// <summary>Permission to send a message to a session.</summary>
        SEND_TO_SESSION,

        /// <summary>Permission to select a topic.</summary>
        SELECT_TOPIC,

        /// <summary>Deprecated: Permission to query obsolete time series events.</summary>
        QUERY_OBSOLETE_TIME_SERIES_EVENTS,

        /// <summary>Deprecated: Permission to edit time series events.</summary>
        EDIT_TIME_SERIES_EVENTS,

        /// <summary>Permission to edit own time series events.</summary>
        EDIT_OWN_TIME_SERIES_EVENTS,

        /// <summary>Permission to acquire topic locks.</summary>
        ACQUIRE_LOCK,

        /// <summary>
        /// Backed by a byte, with members numbered from 0 in declaration order. Reordering them
        /// changes the numeric values, so UNKNOWN must stay last.
        /// </summary>
        UNKNOWN
    }
}
