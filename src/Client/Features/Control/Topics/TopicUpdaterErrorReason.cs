namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using Callbacks;

    /// <summary>
    /// Error reasons.
    /// @deprecated Since 5.9
    /// The interface that was present ITopicUpdate.Updater has been deprecated in favor of this more efficient API, which
    /// may be acquired via the Register method of ITopicUpdate.
    /// </summary>
    [System.Obsolete("ITopicUpdateControl has been replaced by the ITopicUpdate and will be removed in a future release.")]
    public static class TopicUpdaterErrorReason
    {
        /// <summary>
        /// Update type is incompatible with the topic type.
        /// </summary>
        public static readonly ErrorReason INCOMPATIBLE_UPDATE = new ErrorReason(500,
                                                                                  "Update type is incompatible with topic type");
        /// <summary>
        /// Update failed due to some other reason.
        /// </summary>
        public static readonly ErrorReason UPDATE_FAILED = new ErrorReason(501,
                                                                            "Update failed - possible content incompatibility");
        /// <summary>
        /// The updater has been invalidated.
        /// </summary>
        public static readonly ErrorReason INVALID_UPDATER = new ErrorReason(502,
                                                                            "Updater is invalid for updating");
        /// <summary>
        /// The topic being updated does not exist.
        /// </summary>
        public static readonly ErrorReason MISSING_TOPIC = new ErrorReason(503, "Topic does not exist");

        /// <summary>
        /// An exclusive update source is already registered for the topic branch.
        /// </summary>
        public static readonly ErrorReason EXCLUSIVE_UPDATER_CONFLICT = new ErrorReason(504,
            "An exclusive update source is already registered for the topic branch");

        /// <summary>
        /// An attempt has been made to apply a delta update to a topic which does not yet have a value.
        /// </summary>
        public static readonly ErrorReason DELTA_WITHOUT_VALUE = new ErrorReason(505,
            "An attempt has been made to apply a delta to a topic that does not yet have a value");

        /// <summary>
        /// Indicates a keyed or indexed update operation was attempted against invalid data
        /// </summary>
        public static readonly ErrorReason INVALID_ADDRESS = new ErrorReason(520,
            "Key or index value invalid/unknown for topic data");

        /// <summary>
        /// Indicates a keyed operation was attempted that would violate a duplicates constraint
        /// </summary>
        public static readonly ErrorReason DUPLICATES = new ErrorReason(521,
            "Duplicates violation");
    }
}
