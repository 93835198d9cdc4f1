/*
 * Writes and reads a session metric collector result as its collection of error reports only,
 * using the injected error report serializer for each entry.
 */
using EvteNex.DiffusionCore.Serialization;
using EvteNex.ClientInterface.Client.Security.Common;
using EvteNex.ClientInterface.Client.Types;
using System;
using System.IO;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
  internal sealed class SessionMetricCollectorResultSerializer
    : AbstractSerializer<SessionMetricCollectorResult>
  {
    public SessionMetricCollectorResultSerializer(
      ErrorReportSerializer errorReportSerializer
    )
    {
      this.errorReportSerializer = errorReportSerializer ?? throw new ArgumentNullException("errorReportSerializer");
    }

    public override void Write(Stream output, SessionMetricCollectorResult value) => WriteReadonlyCollection(output, errorReportSerializer, value.Errors);
    /// <summary>
    /// Only the errors are encoded, so the result read back is rebuilt purely from that collection.
    /// An empty collection gives a result with no errors.
    /// </summary>
    protected override SessionMetricCollectorResult ReadUnchecked(Stream input) => new SessionMetricCollectorResult(ReadCollection(input, errorReportSerializer));

    private readonly ErrorReportSerializer errorReportSerializer;
  }
}
