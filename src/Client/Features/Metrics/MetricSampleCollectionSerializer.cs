/*
 * Writes and reads one named metric as its name, its unit, its type as a single byte and then its
 * samples. The sample serializer passed to the constructor handles each sample. Write and
 * ReadUnchecked depend on the same field order, and reading rebuilds the metric as a
 * MetricSampleCollection.
 */
namespace EvteNex.ClientInterface.Client.Features.Metrics
{
  using DiffusionCore.Serialization.Encoding;
  using System.IO;
  using System.Linq;
  using global::EvteNex.DiffusionCore.Serialization;

  /// <summary>
  ///  Serializes a <see cref="IMetricSampleCollection"/>
  /// </summary>
  internal sealed class MetricSampleCollectionSerializer : AbstractSerializer<IMetricSampleCollection>
  {
    private readonly MetricSampleSerializer metricSampleSerializer;

    public MetricSampleCollectionSerializer(MetricSampleSerializer sampleSerializer)
    {
      metricSampleSerializer = sampleSerializer;
    }


    public override void Write(Stream output, IMetricSampleCollection sample)
    {
      EncodedDataCodec.WriteString(output, sample.Name);
      EncodedDataCodec.WriteString(output, sample.Unit);
      // The metric type is written as one byte, so only values from 0 to 255 keep their meaning
      // after a round trip.
      EncodedDataCodec.WriteByte(output, (byte)sample.Type);
      WriteCollection(output, metricSampleSerializer, sample.Samples);
    }


    protected override IMetricSampleCollection ReadUnchecked(Stream input)
    {
      string name = EncodedDataCodec.ReadString(input);
      string unit = EncodedDataCodec.ReadString(input);
      // The byte is cast straight back to MetricType and is not checked against the declared
      // values.
      MetricType type = (MetricType)EncodedDataCodec.ReadByte(input);
      // The samples are copied into a list before the collection is built.
      var samples = ReadCollection(input, metricSampleSerializer).ToList();
      return new MetricSampleCollection(name, unit, type, samples);
    }
  }
}
