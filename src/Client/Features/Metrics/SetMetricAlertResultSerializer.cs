/*
 * Reads and writes a SetMetricAlertResult as a collection of error reports, delegating each
 * element to the error report serializer supplied at construction.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Security.Common;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
	internal sealed class SetMetricAlertResultSerializer : AbstractSerializer<SetMetricAlertResult>
	{
		private readonly ErrorReportSerializer errorReportSerializer;

		public SetMetricAlertResultSerializer(ErrorReportSerializer errorReportSerializer)
		{
			this.errorReportSerializer = errorReportSerializer;
		}

		public override void Write(Stream output, SetMetricAlertResult value)
		{
			// An empty collection on the wire is what the caller treats as a successful alert
			// request.
			this.WriteReadonlyCollection(output, this.errorReportSerializer, value.Errors);
		}

		protected override SetMetricAlertResult ReadUnchecked(Stream input)
		{
			// Reading always produces a list, so the result's Errors is set even when no errors
			// were sent.
			return new SetMetricAlertResult(this.ReadList(input, this.errorReportSerializer));
		}
	}
}
