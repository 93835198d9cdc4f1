/*
 * Converts a list-alerts result to and from a stream, handing each alert to the given alert
 * serializer. The alert format is set entirely by that serializer.
 */
namespace EvteNex.ClientInterface.Client.Features.Metrics
{
  using System.IO;
  using global::EvteNex.DiffusionCore.Serialization;

  internal sealed class ListMetricAlertsResultSerializer : AbstractSerializer<ListMetricAlertsResult>
  {
    private readonly MetricAlertSerializer metricAlertSerializer;


    public ListMetricAlertsResultSerializer(MetricAlertSerializer metricAlertSerializer)
    {
      this.metricAlertSerializer = metricAlertSerializer;
    }


    public override void Write(Stream output, ListMetricAlertsResult value)
    {
      // The collection helper from the base serializer frames the alerts, and ReadList below must
      // read the same framing back.
      WriteReadonlyCollection(output, this.metricAlertSerializer, value.Alerts);
    }


    protected override ListMetricAlertsResult ReadUnchecked(Stream input)
    {
      // The read list is copied again by the result's constructor.
      return new ListMetricAlertsResult(ReadList(input, this.metricAlertSerializer));
    }
  }
}
