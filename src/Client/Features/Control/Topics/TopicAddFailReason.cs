namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// The reason that adding a topic failed. It is read from the wire as one byte, its underlying
    /// value; a byte that is not a member is rejected.
    /// </summary>
    public enum TopicAddFailReason : byte
    {
        /// <summary>
        /// A topic with the same specification already exists at the path.
        /// </summary>
        EXISTS = 0,

        /// <summary>
        /// A topic with a different specification already exists at the path.
        /// </summary>
        EXISTS_MISMATCH = 1,

        /// <summary>
        /// The topic path is invalid.
        /// </summary>
        INVALID_NAME = 2,

        /// <summary>
        /// The session does not have the permission to add the topic.
        /// </summary>
        PERMISSIONS_FAILURE = 3,

        /// <summary>
        /// The topic details or specification are invalid.
        /// </summary>
        INVALID_DETAILS = 4,

        /// <summary>
        /// The cluster was repartitioning.
        /// </summary>
        CLUSTER_REPARTITION = 5,

        /// <summary>
        /// The parent topic is incompatible with the topic.
        /// </summary>
        INCOMPATIBLE_PARENT = 6,

        /// <summary>
        /// An incompatible topic already exists at the path.
        /// </summary>
        EXISTS_INCOMPATIBLE = 7,

        /// <summary>
        /// Adding the topic would breach the licence limit on topics.
        /// </summary>
        EXCEEDED_LICENSE_LIMIT = 8,

        /// <summary>
        /// The master topic of a slave topic is incompatible.
        /// </summary>
        INCOMPATIBLE_MASTER = 9,

        /// <summary>
        /// The topic could not be added for another reason.
        /// </summary>
        UNKNOWN = 10
    }
}
