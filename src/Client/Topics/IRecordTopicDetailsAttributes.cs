using System;

namespace EvteNex.ClientInterface.Client.Topics
{
    /// <summary>
    /// The attributes of a RECORD topic: the attributes every topic has, and the value that stands
    /// for an empty field.
    /// </summary>
    [Obsolete("The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.")]
    public interface IRecordTopicDetailsAttributes : ITopicDetailsAttributes
    {
        /// <summary>
        /// The value that stands for an empty field in the content of the topic.
        /// </summary>
        string EmptyFieldValue { get; }
    }
}
