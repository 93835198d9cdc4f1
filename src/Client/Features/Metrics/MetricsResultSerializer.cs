/*
 * Writes a metrics result as a count followed by one server name and one sample collection list
 * for each server. Reading rebuilds the same dictionary. Each list is written and read by the list
 * serializer passed to the constructor.
 */
namespace EvteNex.ClientInterface.Client.Features.Metrics
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using DiffusionCore.Serialization.Encoding;
  using global::EvteNex.DiffusionCore.Serialization;

  internal sealed class MetricsResultSerializer : AbstractSerializer<MetricsResult>
  {
    private readonly MetricSampleCollectionListSerializer metricSampleCollectionListSerializer;

    public MetricsResultSerializer(MetricSampleCollectionListSerializer metricSampleCollectionListSerializer)
    {
      // A null list serializer is rejected here, not when the first entry is written.
      this.metricSampleCollectionListSerializer = metricSampleCollectionListSerializer ?? throw new ArgumentNullException(nameof(metricSampleCollectionListSerializer));
    }


    public override void Write(Stream output, MetricsResult value)
    {
      WriteMap(output, value.SamplesByServer);
    }

    private void WriteMap(Stream output, IReadOnlyDictionary<string, MetricSampleCollectionList> map)
    {
      // The count goes first so the reader knows how many name and list pairs follow.
      EncodedDataCodec.WriteInt32(output, map.Count);
      foreach (var entry in map)
      {
        EncodedDataCodec.WriteString(output, entry.Key);
        metricSampleCollectionListSerializer.Write(output, entry.Value);
      }
    }


    protected override MetricsResult ReadUnchecked(Stream input)
    {
      return new MetricsResult(ReadMap(input));
    }
    
    private Dictionary<string, MetricSampleCollectionList> ReadMap(Stream input)
    {
      var map = new Dictionary<string, MetricSampleCollectionList>();
      int count = EncodedDataCodec.ReadInt32(input);
      // A count of zero or less reads nothing and returns an empty dictionary.
      for (int i = 0; i < count; i++)
      {
        string key = EncodedDataCodec.ReadString(input);
        MetricSampleCollectionList value = metricSampleCollectionListSerializer.Read(input);
        // Add throws if the stream repeats a server name.
        map.Add(key, value);
      }
      return map;
    }
  }
}
