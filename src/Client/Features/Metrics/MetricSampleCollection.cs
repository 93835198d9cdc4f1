using System;
using System.Collections.Generic;
using System.Linq;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
    /// <summary>
    /// A collection of metrics with a common name.
    /// </summary>
    /// <remarks>
    /// Collections of Samples are only valid if either all of the Samples have the same set of label names, or
    /// if the label names are empty. A collection is also only valid if it has at least one Sample.
    /// </remarks>
    /// <seealso cref="MetricSample"/>
    internal sealed class MetricSampleCollection : IMetricSampleCollection
    {
        public String Name
        {
            get;
        }

        public MetricType Type
        {
            get;
        }

        public String Unit
        {
            get;
        }



        public List<IMetricSample> Samples
        {
            get;
        }

        /// <summary>
        /// Arguments are stored as given, and the sample list is shared with the caller.
        /// </summary>
        public MetricSampleCollection(String name, String unit, MetricType type, List<IMetricSample> samples)
        {
            this.Name = name;
            this.Unit = unit;
            this.Type = type;
            this.Samples = samples;
        }

        override public int GetHashCode()
        {
            // Name and Unit must be non-null for hashing, although Equals accepts nulls.
            return HashCode.Combine(
                    this.Name.GetHashCode(),
                    this.Unit.GetHashCode(),
                    this.Type.GetHashCode(),
                    HashCode.GetValueHashCode(this.Samples)
            );
        }

        override public bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }
            var that = obj as MetricSampleCollection;
            // Samples are compared in order, so the same samples in a different order make
            // collections unequal.
            return that != null && this.Name == that.Name && this.Unit == that.Unit && this.Type == that.Type && Enumerable.SequenceEqual(this.Samples, that.Samples);
        }

        override public String ToString()
        {
            // String.Join uses each sample's own ToString.
            return string.Format("MetricSampleCollection [name='{0}', unit='{1}', type={2}, samples=[{3}]]",
                this.Name, this.Unit, this.Type, String.Join(", ", this.Samples)
                );
        }
    }
}
