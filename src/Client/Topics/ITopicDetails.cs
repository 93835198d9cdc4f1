using System;

namespace EvteNex.ClientInterface.Client.Topics
{
    /// <summary>
    /// Details of a topic.
    /// </summary>
    /// <seealso cref="ITopicType"/>
    [Obsolete("Since 6.0. The use of ITopicDetails is being phased out in favor of ITopicSpecification. This interface will be removed in a future release.", false)]
    public interface ITopicDetails
    {
        /// <returns>The level of detail of the information being presented.</returns>
        TopicDetailsLevel Level { get; }

        /// <returns>The topic type of the topic to which these details pertain.</returns>
        TopicType Type { get; }

        /// <returns>The attributes for the topic.</returns>
        ITopicDetailsAttributes Attributes { get; }
    }
}
