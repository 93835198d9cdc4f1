using System.IO;
using EvteNex.ClientInterface.Client.Features.TimeSeries;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.TimeSeries
{
    /// <summary>
    /// Serialiser for <see cref="IEventMetadata"/>.
    /// </summary>
    internal sealed class EventMetadataSerialiser
        : AbstractSerialiser<IEventMetadata>
    {
        /// <summary>
        /// Serialise the metadata from an event.
        /// </summary>
        /// <param name="output">The stream.</param>
        /// <param name="value">The event.</param>
        public static void WriteMetadata(Stream output, IEventMetadata value)
        {
            // Field order is sequence, timestamp, then author, and ReadMetadata must match it.
            EncodedDataCodec.WriteInt64(output, value.Sequence);
            EncodedDataCodec.WriteInt64(output, value.Timestamp);
            EncodedDataCodec.WriteString(output, value.Author);
        }

        /// <summary>
        /// Deserialise the metadata for an event.
        /// </summary>
        /// <param name="inputStream"> The stream.</param>
        /// <returns> The deserialised metadata.</returns>
        public static IEventMetadata ReadMetadata(Stream inputStream)
        {
            // Reads the fields in the order WriteMetadata writes them.
            long sequence = EncodedDataCodec.ReadInt64(inputStream);
            long timestamp = EncodedDataCodec.ReadInt64(inputStream);
            string author = EncodedDataCodec.ReadString(inputStream);
            return new EventMetadata(sequence, timestamp, author);
        }

        /// <summary>
        /// Writes the given value to the stream.
        /// </summary>
        /// <param name="output">The stream to write.</param>
        /// <param name="value">The value to write to output.</param>
        public override void Write(Stream output, IEventMetadata value)
        {
            WriteMetadata(output, value);
        }

        /// <summary>
        /// Reads a value from the stream.
        /// </summary>
        /// <param name="input">The stream to read.</param>
        /// <returns>The value in the stream.</returns>
        protected override IEventMetadata ReadUnchecked(Stream input)
        {
            return ReadMetadata(input);
        }
    }
}
