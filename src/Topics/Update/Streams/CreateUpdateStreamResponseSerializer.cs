/*
 * Writes and reads a stream-creation response as the stream id, through the injected
 * UpdateStreamIdSerializer, followed by one flags byte. Bit 0 of that byte carries RetainsValue
 * and bit 1 carries SupportsConflation.
 */
using System;
using System.IO;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    /// <summary>
    /// Serializes responses to update stream creation.
    /// </summary>
    /// <since>5.10</since>
    internal sealed class CreateUpdateStreamResponseSerializer
            : AbstractSerializer<CreateUpdateStreamResponse>
    {
        private readonly UpdateStreamIdSerializer streamIdSerializer;

        /// <since>5.10</since>
        public CreateUpdateStreamResponseSerializer(UpdateStreamIdSerializer streamIdSerializer)
        {
            this.streamIdSerializer = streamIdSerializer ?? throw new ArgumentNullException("streamIdSerializer");
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        public override void Write(Stream output, CreateUpdateStreamResponse value)
        {
            streamIdSerializer.Write(output, value.StreamId);
            // Both flags true give 2 + 1 = 3; only conflation gives 2; only retains-value gives 1;
            // neither gives 0.
            var flags = (byte)((value.SupportsConflation ? (1 << 1) : 0)
                + (value.RetainsValue ? 1 : 0));
            EncodedDataCodec.WriteByte(output, flags);
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        protected override CreateUpdateStreamResponse ReadUnchecked(Stream input)
        {
            var streamId = streamIdSerializer.Read(input);
            var flags = EncodedDataCodec.ReadByte(input);
            // Each flag is tested with its own mask, so bits other than 0 and 1 are ignored; a
            // byte of 3 sets both flags.
            var retainsValue = (flags & 1) > 0;
            var supportsConflation = (flags & (1 << 1)) > 0;
            return new CreateUpdateStreamResponse(streamId, retainsValue, supportsConflation);
        }
    }
}
