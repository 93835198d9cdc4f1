using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
    /// <summary>
    /// A sample: the value of a metric at a point in time, with the labels that tell measurements
    /// apart.
    /// </summary>
    public interface IMetricSample
    {
        /// <summary>
        /// Gets the name of the sample.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the names of the labels.
        /// </summary>
        List<string> LabelNames { get; }

        /// <summary>
        /// Gets the values of the labels, in the order of <see cref="LabelNames"/>.
        /// </summary>
        List<string> LabelValues { get; }

        /// <summary>
        /// Gets the time the sample was taken, in milliseconds since the Unix epoch, or <c>null</c>
        /// if it is not known.
        /// </summary>
        long? Timestamp { get; }

        /// <summary>
        /// Gets the value of the sample.
        /// </summary>
        double Value { get; }
    }
}
