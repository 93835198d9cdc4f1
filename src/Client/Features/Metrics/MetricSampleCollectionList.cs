/*
 * Wraps a list of metric sample collections so it can be serialised as one value. Equality
 * compares the lists element by element in order, and the hash is taken over the list's values
 * rather than its reference, so equal lists hash alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
    /// <summary>
    /// A class that allows serialising a list of <see cref="IMetricSampleCollection"/>.
    /// </summary>
    internal sealed class MetricSampleCollectionList
    {

        public List<IMetricSampleCollection> Samples
        {
            get;
        }

        public MetricSampleCollectionList(List<IMetricSampleCollection> samples)
        {
            this.Samples = samples;
        }

        override public int GetHashCode()
        {
            return HashCode.GetValueHashCode(this.Samples);
        }

        override public bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }
            // A null argument or an object of any other type makes the as cast yield null, so
            // Equals returns false.
            var that = obj as MetricSampleCollectionList;
            return that != null &&
                    Enumerable.SequenceEqual(this.Samples, that.Samples);
        }

        override public string ToString()
        {
            return "MetricSampleCollectionList [samples=" + this.Samples?.ToString() + "]";
        }
    }
}
