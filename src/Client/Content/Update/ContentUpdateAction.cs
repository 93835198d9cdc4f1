using System;

namespace EvteNex.ClientInterface.Client.Content.Update
{
    /// <summary>
    /// The action to apply when performing an update.
    /// </summary>
    /// <seealso cref="IContentUpdate" />
    /// <seealso cref="ITopicUpdater"/> 
    [Obsolete("This is only useful with TopicType.RECORD or TopicType.SINGLE_VALUE topics which are removed. This will be removed in a future release.")]
    public enum ContentUpdateAction : byte
    {
        /// <summary>
        /// If the topic already exists, an update will be performed, so as to replace the latest valueetc.
        /// If the topic does not already exist, it will be created, using the configured default topic schema.
        /// </summary>       
        UPDATE = 0,

        /// <summary>
        /// Use REPLACE to clear all existing data before performing an update.For a SINGLE VALUE topic, the new value will replace the old.
        /// For other topic types, the singleton event is also cleared. If the topic does not already exist, it will be created, 
        /// using the configured default topic schema.
        /// </summary>        
        REPLACE = 1,

        /// <summary>
        /// Use APPLY to update the topic and to synchronize the event history.
        /// The topic update is applied in order with respect to other updates. For Single Value topics, APPLY is simply an alias for UPDATE.
        /// If the topic does not already exist, it will be created, using the configured default topic schema.
        /// </summary>       
        APPLY = 2
    }
}
