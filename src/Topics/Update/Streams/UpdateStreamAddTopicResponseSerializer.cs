/*
 * Converts an add-topic response to and from a stream as three fields in a fixed order: the
 * creation result as one byte, the stream identifier through the injected serializer, and a flag
 * byte holding the two boolean properties. ReadUnchecked mirrors Write field by field.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    /// <summary>
    /// Serializes a <seealso cref="UpdateStreamAddTopicResponse"/>.
    /// </summary>
    /// <date>11 June 2016</date>
    /// <since>5.7</since>
    internal sealed class UpdateStreamAddTopicResponseSerializer : AbstractSerializer<UpdateStreamAddTopicResponse>
    {
        /// <summary>
        /// Update stream identifier serializer.
        /// </summary>
        private readonly UpdateStreamIdSerializer streamIdSerializer;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="streamIdSerializer">update stream identifier serializer</param>
        public UpdateStreamAddTopicResponseSerializer(UpdateStreamIdSerializer streamIdSerializer)
        {
            // A null serializer is rejected here, so the failure shows at construction instead of
            // at the first read or write.
            this.streamIdSerializer = streamIdSerializer ?? throw new System.ArgumentNullException("streamIdSerializer");
        }

        public override void Write(Stream output, UpdateStreamAddTopicResponse value)
        {
            TopicCreationResult creationResult = value.CreationResult;
            // The enum is narrowed to one byte, so only values from 0 to 255 round-trip.
            EncodedDataCodec.WriteByte(output, (byte)creationResult);
            streamIdSerializer.Write(output, value.StreamId);
            // Bit value 1 holds RetainsValue and bit value 2 holds SupportsConflation, for example
            // conflation without retention gives 2 and both give 3.
            byte flags = (byte)((value.SupportsConflation ? 2 : 0) + (value.RetainsValue ? 1 : 0));
            EncodedDataCodec.WriteByte(output, flags);
        }

        protected override UpdateStreamAddTopicResponse ReadUnchecked(Stream input)
        {
            // Fields must be read in exactly the order Write emits them, so a change to either
            // method needs the same change in the other.
            byte creationResultByte = EncodedDataCodec.ReadByte(input);
            UpdateStreamId streamId = streamIdSerializer.Read(input);
            byte flags = EncodedDataCodec.ReadByte(input);
            // Each bit is tested on its own, so any other bits set in the flag byte are ignored.
            bool retainsValue = (flags & 1) > 0;
            bool supportsConflation = (flags & 2) > 0;
            var newResult = (TopicCreationResult)creationResultByte;
            return new UpdateStreamAddTopicResponse(newResult, streamId, retainsValue, supportsConflation);
        }
    }
}
