/*
 * Writes and reads a metric alert as its name, then its specification, then its authenticated
 * principal, and reads back a MetricAlert. The fields have no tags, so Write and ReadUnchecked
 * must keep the same order.
 */
namespace EvteNex.ClientInterface.Client.Features.Metrics
{
  using Security.AuthenticatedPrincipal;
  using DiffusionCore.Serialization.Encoding;
  using System.IO;
  using global::EvteNex.DiffusionCore.Serialization;

  internal sealed class MetricAlertSerializer : AbstractSerializer<IInternalMetricAlert>
  {
    /// <summary>
    /// Each serializer instance creates its own principal serializer.
    /// </summary>
    private readonly AuthenticatedPrincipalSerializer authenticatedPrincipalSerializer = new AuthenticatedPrincipalSerializer();

    
    public override void Write(Stream output, IInternalMetricAlert value)
    {
      EncodedDataCodec.WriteString(output, value.Name);
      EncodedDataCodec.WriteString(output, value.Specification);
      // The principal, including its roles, is written in whatever format
      // AuthenticatedPrincipalSerializer uses.
      this.authenticatedPrincipalSerializer.Write(output, value.AuthenticatedPrincipal);
    }


    protected override IInternalMetricAlert ReadUnchecked(Stream input)
    {
      string name = EncodedDataCodec.ReadString(input);
      string specification = EncodedDataCodec.ReadString(input);
      IAuthenticatedPrincipal authenticatedPrincipal = this.authenticatedPrincipalSerializer.Read(input);
      // The result is always a MetricAlert, whatever IInternalMetricAlert type was written.
      return new MetricAlert(name, specification, authenticatedPrincipal);
    }
  }
}
