/*
 * Converts a collector list to and from a stream as one collection, handing each element to the
 * injected per-collector serializer.
 */
using EvteNex.DiffusionCore.Serialization;
using System;
using System.IO;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
  internal sealed class SessionMetricCollectorListSerializer
    : AbstractSerializer<SessionMetricCollectorList>
  {
    public SessionMetricCollectorListSerializer(
      SessionMetricCollectorSerializer sessionMetricCollectorSerializer
    )
    {
      this.sessionMetricCollectorSerializer = sessionMetricCollectorSerializer ?? throw new ArgumentNullException("sessionMetricCollectorSerializer");
    }

    public override void Write(Stream output, SessionMetricCollectorList value) => WriteCollection(output, sessionMetricCollectorSerializer, value.Collectors);
    /// <summary>
    /// Reading yields a list of collectors, each built by the element serializer, and that list
    /// becomes the wrapper's Collectors.
    /// </summary>
    protected override SessionMetricCollectorList ReadUnchecked(Stream input) => new SessionMetricCollectorList(ReadList(input, sessionMetricCollectorSerializer));

    private readonly SessionMetricCollectorSerializer sessionMetricCollectorSerializer;
  }
}
