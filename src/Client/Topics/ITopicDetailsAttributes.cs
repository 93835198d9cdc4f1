using System;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Topics
{
    /// <summary>
    /// Attributes of a topic. Generally domain name-based details declared in a topic tree.
    /// </summary>
    /// <seealso cref="ITopicDetails"/>
    /// <seealso cref="ISlaveTopicDetailsAttributes"/>
    [Obsolete("The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.", false)]
    public interface ITopicDetailsAttributes
    {
        /// <summary>
        /// The reference may be used to provide access to topics through some other
        /// registered service.
        /// </summary>
        /// <example>
        /// A URI or URL may be present to indicate that a topic data can be obtained through
        /// an HTTP connector.      
        /// </example>
        /// <returns>The reference or null if not present..</returns>
        String Reference { get; }

        /// <summary>
        /// Convenience value indicating whether the topic can be expected to tidy on unsubscribe, 
        /// i.e. that there will be no leftover data associated with the topic path once the
        /// last subscriber has unsubscribed. Not all topic types support this facility
        /// and it is an error for clients to rely on topic data which has reverted
        /// to it initial state.
        /// </summary>
        Boolean TidiesOnUnsubscribe { get; }

        /// <returns> Returns the properties defined for the topic.</returns>
        IDictionary<String, String> Properties { get; }
    }

    /// <summary>
    /// Describes the degree of presence of detail in topic details being returned to the client.
    /// </summary>
    /// <seealso cref="ITopicDetails"/>
    [Obsolete("The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.", false)]
    public enum TopicDetailsLevel : byte
    {
        /// <summary>
        /// Indicates that no details except the basic attributes in ITopicDetails will
        /// be reported.
        /// </summary>
        BASIC = 1,

        /// <summary>
        /// Indicates that the basic details should be included as well as any value or
        /// schema details of the topic.
        /// </summary>
        SCHEMA = 2,

        /// <summary>
        /// Indicates that full topic details should be given.
        /// </summary>
        FULL = 3
    }
}
