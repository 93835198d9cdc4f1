namespace EvteNex.ClientInterface.Client.Features.Metrics
{
    /// <summary>
    /// The type of a metric, one of the metric types of the OpenMetrics exposition format that
    /// metrics are exported in. It is sent as one byte, its underlying value.
    /// </summary>
    public enum MetricType : byte
    {
        /// <summary>
        /// The type is not known.
        /// </summary>
        UNKNOWN = 0,

        /// <summary>
        /// A value that can go up and down.
        /// </summary>
        GAUGE = 1,

        /// <summary>
        /// A value that only goes up.
        /// </summary>
        COUNTER = 2,

        /// <summary>
        /// A set of boolean states.
        /// </summary>
        STATE_SET = 3,

        /// <summary>
        /// Information that does not change.
        /// </summary>
        INFO = 4,

        /// <summary>
        /// A histogram of observed values, in buckets.
        /// </summary>
        HISTOGRAM = 5,

        /// <summary>
        /// A histogram of current values, in buckets.
        /// </summary>
        GAUGE_HISTOGRAM = 6,

        /// <summary>
        /// A summary of observed values, in quantiles.
        /// </summary>
        SUMMARY = 7
    }
}
