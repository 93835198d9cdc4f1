/*
 * Serialises a MetricSampleCollectionList by passing its list to the base class's collection
 * helpers, which write and read each element with the injected MetricSampleCollectionSerializer.
 * Write and ReadUnchecked use the same element serializer, so that serializer alone sets the byte
 * layout of each element.
 */
using EvteNex.DiffusionCore.Serialization;
using System.IO;
using System.Linq;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
    /// <summary>
    /// Serialiser for a <see cref="MetricSampleCollectionList"/>.
    /// </summary>
    internal sealed class MetricSampleCollectionListSerializer : AbstractSerializer<MetricSampleCollectionList>
    {
        private readonly MetricSampleCollectionSerializer metricSampleCollectionSerializer;

        public MetricSampleCollectionListSerializer(MetricSampleCollectionSerializer sampleCollectionSerializer)
        {
            metricSampleCollectionSerializer = sampleCollectionSerializer;
        }

        public override void Write(Stream output, MetricSampleCollectionList value)
        {
            WriteCollection(output, metricSampleCollectionSerializer, value.Samples);
        }

        protected override MetricSampleCollectionList ReadUnchecked(Stream input)
        {
            // The sequence returned by ReadCollection is copied into a List because the wrapper's
            // constructor takes a List.
            return new MetricSampleCollectionList(ReadCollection(input, metricSampleCollectionSerializer).ToList()); 
        }
    }
}
