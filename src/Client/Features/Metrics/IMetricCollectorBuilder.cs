namespace EvteNex.ClientInterface.Client.Features.Metrics
{
    /// <summary>
    /// The settings common to the builders of metric collectors.
    /// </summary>
    /// <seealso cref="ISessionMetricCollectorBuilder"/>
    /// <seealso cref="ITopicMetricCollectorBuilder"/>
    public interface IMetricCollectorBuilder
    {
        /// <summary>
        /// Sets whether the collector exports its metrics to Prometheus. If not called, it does
        /// not.
        /// </summary>
        /// <param name="exportsToPrometheus">true to export.</param>
        /// <returns>this builder.</returns>
        IMetricCollectorBuilder ExportsToPrometheus(bool exportsToPrometheus);

        /// <summary>
        /// Sets the largest number of groups the collector keeps. If not called, it is unlimited.
        /// </summary>
        /// <param name="limit">the limit, at least 1; a smaller value is refused when the
        /// collector is created.</param>
        /// <returns>this builder.</returns>
        IMetricCollectorBuilder MaximumGroups(int limit);

        /// <summary>
        /// Returns the builder to its defaults.
        /// </summary>
        /// <returns>this builder.</returns>
        IMetricCollectorBuilder Reset();
    }
}
