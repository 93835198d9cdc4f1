using System;
using System.Diagnostics.CodeAnalysis;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    /// <summary>
    /// Represents an update stream ID.
    /// </summary>
    ///
    /// <since>5.6</since>
    internal sealed class UpdateStreamId
    {
        /// <summary>
        /// Returns the topic ID.
        /// </summary>
        /// <value>
        /// The topic ID.
        /// </value>
        /// <since>5.6</since>
        public int TopicId { get; }

        /// <summary>
        /// Returns the instance ID.
        /// </summary>
        /// <value>
        /// The instance ID.
        /// </value>
        /// <since>5.7</since>
        public int InstanceId { get; }

        /// <summary>
        ///     Returns the partition.
        /// </summary>
        /// <value>
        /// The partition id.
        ///  </value>
        public int PartitionId { get; }

        /// <summary>
        /// Returns the generation id.
        /// </summary>
        /// <value>
        /// The generation id.
        /// </value>
        public int GenerationId { get; }

        /// <summary>
        /// Returns if the stream is clustered.
        /// </summary>
        /// <value>
        /// <code>true</code> if the stream is clustered, <code>false</code> otherwise.
        /// </value>
        public bool IsClustered { get; }

        /// <summary>
        /// For a non-clustered stream the serializer writes zeros for the partition and generation,
        /// whatever values are passed here.
        /// </summary>
        public UpdateStreamId(int topicId, int instanceId, int partitionId, int generationId, bool isClustered)
        {
            TopicId = topicId;
            InstanceId = instanceId;
            PartitionId = partitionId;
            GenerationId = generationId;
            IsClustered = isClustered;
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            // IsClustered is compared first, as it is the cheapest check. Partition and generation
            // are still compared for non-clustered IDs, so callers must pass them consistently.
            return obj is UpdateStreamId updateStreamId
                && IsClustered == updateStreamId.IsClustered
                && TopicId == updateStreamId.TopicId
                && InstanceId == updateStreamId.InstanceId
                && PartitionId == updateStreamId.PartitionId
                && GenerationId == updateStreamId.GenerationId;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(
                TopicId.GetHashCode(),
                InstanceId.GetHashCode(),
                PartitionId.GetHashCode(),
                GenerationId.GetHashCode(),
                IsClustered.GetHashCode()
            );
        }

        public override string ToString()
        {
            // Partition and generation are printed only for clustered IDs, matching what the wire
            // format keeps.
            return IsClustered
                ? $"{nameof(TopicId)}={TopicId}, {nameof(InstanceId)}={InstanceId}, {nameof(PartitionId)}={PartitionId}, {nameof(GenerationId)}={GenerationId}"
                : $"{nameof(TopicId)}={TopicId}, {nameof(InstanceId)}={InstanceId}";
        }
    }
}
