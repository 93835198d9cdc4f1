using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;
using System.IO;

namespace EvteNex.ClientInterface.Topics.Control
{
    /// <summary>
    /// Sealed implementation of the result of a topic removal operation.
    /// </summary>
    sealed internal class TopicRemovalResult : ITopicRemovalResult
    {
        /// <inheritdoc />
        public int RemovedCount { get; }

        /// <summary>
        /// Construct a topic removal result.
        /// </summary>
        /// <param name="removedCount">Number of removed topics.</param>
        public TopicRemovalResult(int removedCount)
        {
            // The count is stored as given, with no range check.
            RemovedCount = removedCount;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var other = obj as TopicRemovalResult;

            // Two removal results are equal when their counts are equal.
            return other != null
                && RemovedCount == other.RemovedCount;

        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Hashes the only field that Equals compares.
            return RemovedCount.GetHashCode();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return string.Format("RemovedCount={0}", RemovedCount);
        }
    }

    /// <summary>
    /// Serializer for topic removal result content.
    /// </summary>
    sealed internal class TopicRemovalResultSerializer : AbstractSerializer<TopicRemovalResult>
    {
        /// <inheritdoc/>
        public override void Write(Stream output, TopicRemovalResult value)
        {
            // The count is written as a 32-bit integer, and ReadUnchecked must read the same
            // width.
            EncodedDataCodec.WriteInt32(output, value.RemovedCount);
        }

        /// <inheritdoc/>
        protected override TopicRemovalResult ReadUnchecked(Stream input)
        {
            return new TopicRemovalResult(EncodedDataCodec.ReadInt32(input));
        }
    }
}
