/*
 * Members without an explicit value count up by one from the previous member, so OWNER is 11.
 */
namespace EvteNex.ClientInterface.TopicDetails
{
    /// <summary>Key indices for topic properties.</summary>
    internal enum TopicPropertyKey : byte
    {
        TIME_SERIES_EVENT_VALUE_TYPE = 2,
        TIME_SERIES_RETAINED_RANGE,
        TIME_SERIES_SUBSCRIPTION_RANGE,
        SCHEMA,
        DONT_RETAIN_VALUE,
        PERSISTENT,
        REMOVAL,
        _CREATOR,
        CONFLATION,
        OWNER,
        /// <summary>
        /// Restarts at 30, so VALIDATE_VALUES is 31 and no member takes 12 through 29.
        /// </summary>
        PUBLISH_VALUES_ONLY = 30,
        VALIDATE_VALUES
    }
}
