/*
 * Writes and reads a request to set a metric alert as two strings, the name followed by the
 * specification. Both methods must keep this order.
 */
namespace EvteNex.ClientInterface.Client.Features.Metrics
{
  using DiffusionCore.Serialization.Encoding;
  using System.IO;
  using global::EvteNex.DiffusionCore.Serialization;

  internal sealed class SetMetricAlertRequestSerializer : AbstractSerializer<SetMetricAlertRequest>
  {
    public override void Write(Stream output, SetMetricAlertRequest value)
    {
      EncodedDataCodec.WriteString(output, value.Name);
      EncodedDataCodec.WriteString(output, value.Specification);
    }


    protected override SetMetricAlertRequest ReadUnchecked(Stream input)
    {
      string name = EncodedDataCodec.ReadString(input);
      string specification = EncodedDataCodec.ReadString(input);
      // Each string is read back in the same order it was written.
      return new SetMetricAlertRequest(name, specification);
    }
  }
}
