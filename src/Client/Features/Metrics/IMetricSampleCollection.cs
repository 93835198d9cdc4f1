using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
    /// <summary>
    /// A collection of the samples of a metric.
    /// </summary>
    public interface IMetricSampleCollection
    {
        /// <summary>
        /// Gets the name of the metric.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the type of the metric.
        /// </summary>
        MetricType Type { get; }

        /// <summary>
        /// Gets the unit of the metric.
        /// </summary>
        string Unit { get; }

        /// <summary>
        /// Gets the samples.
        /// </summary>
        List<IMetricSample> Samples { get; }
    }
}
