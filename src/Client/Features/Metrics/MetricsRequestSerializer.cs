/*
 * Converts a metrics request to and from its wire form: the filter strings, then the pattern
 * filter, then the request type as one byte, then the server name only for named-server requests.
 * A null pattern is written as an empty string and read back as null, e.g. a current-server
 * request with no pattern writes an empty filter list, an empty string and the type byte, with no
 * server.
 */
using System.Collections.Generic;
using System.IO;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
	/// <summary>
	/// Serializer for <see cref="SerializableMetricsRequest"/>
	/// </summary>
	/// <seealso cref="AbstractSerializer{SerializableMetricsRequest}"/>
	internal sealed class MetricsRequestSerializer : AbstractSerializer<SerializableMetricsRequest>
	{
		public override void Write(Stream output, SerializableMetricsRequest value)
		{
			this.WriteStrings(output, value.Filters);

			if (value.PatternFilter == null)
			{
				EncodedDataCodec.WriteString(output, string.Empty);
			}
			else
			{
				EncodedDataCodec.WriteString(output, value.PatternFilter);
			}

			// The byte is the enum's ordinal value, so reordering the enum changes the wire
			// format.
			EncodedDataCodec.WriteByte(output, (byte) value.RequestType);
			// Server is read only under the same condition, since the property throws for any
			// other request type.
			if (value.RequestType == SerializableMetricsRequest.MetricRequestType.NAMED_SERVER)
			{
				EncodedDataCodec.WriteString(output, value.Server);
			}
		}

		protected override SerializableMetricsRequest ReadUnchecked(Stream input)
		{
			var filters=new HashSet<string>(this.ReadStrings(input));
			var patternFilter=EncodedDataCodec.ReadString(input);
			var requestType=(SerializableMetricsRequest.MetricRequestType)EncodedDataCodec.ReadByte(input);
			var server=requestType == SerializableMetricsRequest.MetricRequestType.NAMED_SERVER ? EncodedDataCodec.ReadString(input) : null;
			// Any empty pattern read from the wire becomes null, so an empty pattern cannot be
			// told apart from no pattern.
			var pf=patternFilter.Length == 0 ? null : patternFilter;
			return new SerializableMetricsRequest(filters, pf, server, requestType);
		}
	}
}
