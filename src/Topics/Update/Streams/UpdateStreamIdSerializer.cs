/*
 * Writes and reads an update stream ID as four integers: topic ID, instance ID, partition and
 * generation. Non-clustered IDs get zeros in the last two slots, and clustered IDs store the
 * partition plus one. On reading, a zero in the partition slot is what marks a stream as
 * non-clustered.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    internal sealed class UpdateStreamIdSerializer : AbstractSerializer<UpdateStreamId>
    {
        /// <summary>
        /// Returns the serialized size.
        /// </summary>
        ///
        /// <returns>
        /// The serialized size.
        /// </returns>
        ///
        /// <since>5.6</since>
        public static int GetSize()
        {
            // The size is fixed and does not depend on the clustered flag.
            // UpdateStreamRequestSerializer.GetSize adds it to the request size.
            return 16;
        }

        public override void Write(Stream output, UpdateStreamId value)
        {
            EncodedDataCodec.WriteInt32(output, value.TopicId);
            EncodedDataCodec.WriteInt32(output, value.InstanceId);

            if (value.IsClustered)
            {
                // The shift makes partition 0 go out as 1, so it stays distinct from the
                // non-clustered marker 0.
                EncodedDataCodec.WriteInt32(output, value.PartitionId + 1);
                EncodedDataCodec.WriteInt32(output, value.GenerationId);
            }
            else
            {
                EncodedDataCodec.WriteInt32(output, 0);
                EncodedDataCodec.WriteInt32(output, 0);
            }
        }

        protected override UpdateStreamId ReadUnchecked(Stream input)
        {
            var topicId = EncodedDataCodec.ReadInt32(input);
            var instanceId = EncodedDataCodec.ReadInt32(input);
            var partitionId = EncodedDataCodec.ReadInt32(input);
            var generationId = EncodedDataCodec.ReadInt32(input);

            // For example, slots (7, 3, 1, 5) read as clustered with partition 0 and generation 5.
            // Slots (7, 3, 0, 9) read as non-clustered, and the generation is reset to 0.
            var isClustered = partitionId != 0;

            if (isClustered)
            {
                partitionId--;
            }
            else
            {
                partitionId = 0;
                generationId = 0;
            }

            return new UpdateStreamId(topicId, instanceId, partitionId, generationId, isClustered);
        }
    }
}
