namespace EvteNex.ClientInterface.Client.Topics.Details
{
    /// <summary>
    /// Public definition of the property keys for topic specification properties.
    /// </summary>
    public static class TopicSpecificationProperty
    {
        /// <summary>
        /// The key of the PUBLISH_VALUES_ONLY property.
        /// </summary>
        public static readonly string PublishValuesOnly = "PUBLISH_VALUES_ONLY";
        /// <summary>
        /// The key of the VALIDATE_VALUES property.
        /// </summary>
        public static readonly string ValidateValues = "VALIDATE_VALUES";
        /// <summary>
        /// The key of the TIDY_ON_UNSUBSCRIBE property.
        /// </summary>
        public static readonly string TidyOnUnsubscribe = "TIDY_ON_UNSUBSCRIBE";
        /// <summary>
        /// The key of the SCHEMA property.
        /// </summary>
        public static readonly string Schema = "SCHEMA";
        /// <summary>
        /// The key of the DONT_RETAIN_VALUE property.
        /// </summary>
        public static readonly string DontRetainValue = "DONT_RETAIN_VALUE";
        /// <summary>
        /// The key of the TIME_SERIES_EVENT_VALUE_TYPE property.
        /// </summary>
        public static readonly string TimeSeriesEventValueType = "TIME_SERIES_EVENT_VALUE_TYPE";
        /// <summary>
        /// The key of the TIME_SERIES_RETAINED_RANGE property.
        /// </summary>
        public static readonly string TimeSeriesRetainedRange = "TIME_SERIES_RETAINED_RANGE";
        /// <summary>
        /// The key of the TIME_SERIES_SUBSCRIPTION_RANGE property.
        /// </summary>
        public static readonly string TimeSeriesSubscriptionRange = "TIME_SERIES_SUBSCRIPTION_RANGE";
        /// <summary>
        /// The key of the PERSISTENT property.
        /// </summary>
        public static readonly string Persistent = "PERSISTENT";
        /// <summary>
        /// The key of the REMOVAL property.
        /// </summary>
        public static readonly string Removal = "REMOVAL";
        /// <summary>
        /// The key of the CONFLATION property.
        /// </summary>
        public static readonly string Conflation = "CONFLATION";
        /// <summary>
        /// The key of the OWNER property.
        /// </summary>
        public static readonly string Owner = "OWNER";
        /// <summary>
        /// The key of the COMPRESSION property.
        /// </summary>
        public static readonly string Compression = "COMPRESSION";
        /// <summary>
        /// The key of the PRIORITY property.
        /// </summary>
        public static readonly string Priority = "PRIORITY";
    }
}
