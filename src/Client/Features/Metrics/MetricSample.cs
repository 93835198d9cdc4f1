using System;
using System.Collections.Generic;
using System.Linq;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
    /// <summary>
    /// Represents a metric sample
    /// </summary>
    /// <remarks>
    /// Samples are the basic unit of observation for the value of a metric at a point in time.
    /// Samples also contain the timestamp when the sample was taken (if known) and a set of
    /// labels and their values that can be used to disambiguate measurements. In some cases it is
    /// not possible to report a timestamp (for example when the values of a metric are set from
    /// multiple processes). In those cases the timestamp field is absent.
    /// </remarks>
    internal sealed class MetricSample : IMetricSample
    {
        public List<string> LabelNames
        {
            get;
        }

        public List<string> LabelValues
        {
            get;
        }

        public long? Timestamp
        {
            get;
        }

        public double Value
        {
            get;
        }

        public String Name
        {
            get;
        }

        /// <summary>
        /// Both label lists are stored as given, so later changes by the caller show through this
        /// sample.
        /// </summary>
        public MetricSample(String name, List<String> labelNames, List<String> labelValues, long? timestamp, double value)
        {
            this.Name = name;
            this.LabelNames = labelNames;
            this.LabelValues = labelValues;
            this.Timestamp = timestamp;
            this.Value = value;
        }

        override public int GetHashCode()
        {
            // Name must be non-null here, or hashing throws, even though Equals tolerates a null
            // name.
            return HashCode.Combine(
                    this.Name.GetHashCode(),
                    HashCode.GetValueHashCode(this.LabelNames),
                    HashCode.GetValueHashCode(this.LabelValues),
                    this.Timestamp.GetHashCode(),
                    this.Value.GetHashCode()
            );
        }

        override public bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }
            var that = obj as MetricSample;
            // Label lists are compared in order, and a null list makes SequenceEqual throw
            // ArgumentNullException.
            if (that != null && this.Name == that.Name &&
                    Enumerable.SequenceEqual(this.LabelNames, that.LabelNames) &&
                    Enumerable.SequenceEqual(this.LabelValues, that.LabelValues) &&
                    this.Timestamp.GetValueOrDefault() == that.Timestamp.GetValueOrDefault() && this.Timestamp.HasValue == that.Timestamp.HasValue &&
                    object.Equals(this.Value, that.Value))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        override public String ToString()
        {
            // Prints the value with one decimal place in the current culture, for example 3.14159
            // as 3.1. An absent timestamp prints as empty.
            return string.Format("MetricSample [name='{0}', labelNames=[{1}], labelValues=[{2}], timestamp={3}, value={4:f1}]",
                    this.Name, String.Join(", ", this.LabelNames), String.Join(", ", this.LabelValues), this.Timestamp, this.Value
            );
        }
    }

}
