using System.IO;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.TimeSeries {

    /// <summary>
    /// Serializes <see cref="IEventMetadata"/>.
    /// </summary>
    internal sealed class EventMetadataSerializer : AbstractSerializer<EvteNex.ClientInterface.Client.Features.TimeSeries.IEventMetadata> {

        /// <summary>
        /// Writes event metadata to the output stream.
        /// </summary>
        /// <param name="output">destination</param>
        /// <param name="value">event metadata to write</param>
        public static void WriteMetadata(Stream output, EvteNex.ClientInterface.Client.Features.TimeSeries.IEventMetadata value) {
            // Fields go out in a fixed order, sequence, timestamp, then author, and ReadMetadata
            // reads them back in that same order; reorder one and every reader misparses.
            EncodedDataCodec.WriteInt64(output, value.Sequence);
            EncodedDataCodec.WriteInt64(output, value.Timestamp);
            EncodedDataCodec.WriteString(output, value.Author);
        }

        /// <summary>
        /// Reads event metadata from the input stream.
        /// </summary>
        /// <remarks>
        /// Does not dispose the input stream.
        /// </remarks>
        /// <param name="inputStream">The stream to read from.</param>
        /// <returns>The event metadata.</returns>
        public static EvteNex.ClientInterface.Client.Features.TimeSeries.IEventMetadata ReadMetadata(Stream inputStream) {
            // The reads mirror WriteMetadata field for field, so any field added there must be
            // added here at the same position.
            long sequence = EncodedDataCodec.ReadInt64(inputStream);
            long timestamp = EncodedDataCodec.ReadInt64(inputStream);
            string author = EncodedDataCodec.ReadString(inputStream);
            return new EventMetadata(sequence, timestamp, author);
        }

        /// <inheritdoc/>
        public override void Write(Stream output, EvteNex.ClientInterface.Client.Features.TimeSeries.IEventMetadata value) {
            // Instance entry points delegate to the static helpers so callers without a serializer
            // instance produce identical bytes.
            WriteMetadata(output, value);
        }

        /// <inheritdoc/>
        protected override EvteNex.ClientInterface.Client.Features.TimeSeries.IEventMetadata ReadUnchecked(Stream input) {
            return ReadMetadata(input);
        }
    }
}
