/*
 * Encodes a session metric collector as six fields in a fixed order: name, export flag byte,
 * maximum groups, removal flag byte, session filter and the list of grouping property names.
 * ReadUnchecked must read them in exactly the order Write writes them. It always rebuilds a
 * SessionMetricCollector, whatever implementation was written.
 */
using System.IO;
using System.Linq;
using static EvteNex.ClientInterface.CommandServices.Serializers.CommandSerializers;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
  internal sealed class SessionMetricCollectorSerializer
    : AbstractSerializer<ISessionMetricCollector>
  {
    protected override ISessionMetricCollector ReadUnchecked(
      Stream input
    )
    {
      var name = EncodedDataCodec.ReadString(input);
      // Only the byte 1 reads as true, and any other value, including 2, reads as false.
      var exportToPrometheus = EncodedDataCodec.ReadByte(input) == 1;
      var maximumGroups = EncodedDataCodec.ReadInt32(input);
      var removeMetricsWithNoMatches = EncodedDataCodec.ReadByte(input) == 1;
      var sessionFilter = EncodedDataCodec.ReadString(input);
      var groupByProperties = ReadCollection(input, EncodedDataCodec.ReadString).ToList();

      return new SessionMetricCollector(
        name,
        exportToPrometheus,
        maximumGroups,
        removeMetricsWithNoMatches,
        sessionFilter,
        groupByProperties);
    }

    public override void Write(
      Stream output,
      ISessionMetricCollector value
    )
    {
      EncodedDataCodec.WriteString(output, value.Name);
      EncodedDataCodec.WriteByte(output, (byte)(value.ExportsToPrometheus ? 1 : 0));
      EncodedDataCodec.WriteInt32(output, value.MaximumGroups);
      EncodedDataCodec.WriteByte(output, (byte)(value.RemovesMetricsWithNoMatches ? 1 : 0));
      EncodedDataCodec.WriteString(output, value.SessionFilter);
      // Each name is written with StringSerializer and read back with ReadString, so both sides
      // must agree on one string encoding.
      WriteCollection(output, new StringSerializer(), value.GroupByProperties);
    }
  }
}
