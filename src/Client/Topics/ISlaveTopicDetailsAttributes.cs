using System;

namespace EvteNex.ClientInterface.Client.Topics
{
    /// <summary>
    /// Attributes of a slave topic. Slave topics are topics which 'mirror' others.
    /// They are updated based on the updates to a master topic. In general they have
    /// the same semantics as their master topic so while it is possible to update
    /// a slave topic, this should be treated as an implementation detail of the actual
    /// session or connector hosting the master topic.
    /// </summary>
    /// <seealso cref="ITopicDetails"/>
    /// <example>
    ///  If Dinosaurs/Ceratopsia is a VALUE topic and there is an RTP connector hosting topics
    /// under Dinosaurs, Dinosaurs/Ceratopsia will be a Slave topic with master topic of 'Dinosaurs/Ceratopsia'.
    /// </example>
    [Obsolete("The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.", false)]
    public interface ISlaveTopicDetailsAttributes : ITopicDetailsAttributes
    {
        /// <summary>
        /// A semantically meaningless method. This is a peculiarity of the way C#/.NET
        /// manages interface extraction. Not overriding this member explicitly would
        /// prevent this interface from being implemented.
        /// </summary>
        /// <returns>For a slave topic, returns the master topic path</returns>
        string MasterTopic { get; }
    }
}
