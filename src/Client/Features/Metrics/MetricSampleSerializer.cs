/*
 * Writes one metric sample as value, timestamp, name, label names, then label values, and reads
 * them back in the same order. Changing the order on one side breaks the other.
 */
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;
using System;
using System.Collections.Generic;
using System.IO;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{

    /// <summary>
    /// Serializer for <see cref="IMetricSample"/>.
    /// </summary>
    internal sealed class MetricSampleSerializer : AbstractSerializer<IMetricSample>
    {
        /// <inheritdoc />
        public override void Write(Stream output, IMetricSample sample)
        {
            // The double is sent as its raw 64-bit pattern, so it reads back bit for bit,
            // including NaN and infinities.
            EncodedDataCodec.WriteInt64(output, BitConverter.DoubleToInt64Bits(sample.Value));
            // An absent timestamp is written as -1, and on read -1 becomes null again, so a
            // timestamp that really is -1 also reads back as null.
            EncodedDataCodec.WriteInt64(output, sample.Timestamp == null ? -1 : sample.Timestamp.Value);
            EncodedDataCodec.WriteString(output, sample.Name);
            // This check runs after value, timestamp and name are already written, so a mismatch
            // leaves a partial sample on the stream.
            if (sample.LabelNames.Count != sample.LabelValues.Count)
            {
                throw new InvalidOperationException("The number of label names does not equal the number of label values.");
            }
            WriteStrings(output, sample.LabelNames);
            WriteStrings(output, sample.LabelValues);
        }


        /// <inheritdoc />
        protected override IMetricSample ReadUnchecked(Stream input)
        {
            double value = BitConverter.Int64BitsToDouble(EncodedDataCodec.ReadInt64(input));
            long timeStampCheck = EncodedDataCodec.ReadInt64(input);
            long? timestamp = null;
            if (timeStampCheck != -1)
            {
                timestamp = timeStampCheck;
            }
            String name = EncodedDataCodec.ReadString(input);
            List<String> labelNames = ReadStrings(input);
            List<String> labelValues = ReadStrings(input);
            // Each label name pairs with the value at the same index, so input is held to the same
            // count rule as Write.
            if (labelNames.Count != labelValues.Count)
            {
                throw new InvalidOperationException("The number of label names does not equal the number of label values.");
            }
            return new MetricSample(name, labelNames, labelValues, timestamp, value);
        }
    }
}
