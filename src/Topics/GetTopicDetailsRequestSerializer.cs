/*
 * Encodes a topic details request as the topic path string followed by one byte for the requested
 * level, and decodes both in that same order, rejecting level bytes outside the accepted range.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Topics
{
    /// <summary>
    /// This serializer serializes an instance of GetTopicDetailsRequest.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in future release.")]
    internal sealed class GetTopicDetailsRequestSerializer : AbstractSerializer<GetTopicDetailsRequest>
    {
        /// <see cref="AbstractSerializer{T}.Write(Stream, T)"/>
        public override void Write(Stream output, GetTopicDetailsRequest value)
        {
            EncodedDataCodec.WriteString(output, value.TopicPath);
            // The level enum is narrowed to a byte; the reader accepts only 1 to 3.
            EncodedDataCodec.WriteByte(output, (byte)value.Level);
        }

        /// <see cref="AbstractSerializer{T}.ReadUnchecked(Stream)"/>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1065:DoNotRaiseExceptionsInUnexpectedLocations",
            Justification = "IndexOutOfRangeException is only valid for out of range indices.")]
        protected override GetTopicDetailsRequest ReadUnchecked(Stream input)
        {
            // Read first because Write emits the path before the level.
            var topicPath = EncodedDataCodec.ReadString(input);

            var levelByte = EncodedDataCodec.ReadByte(input);
            // Only bytes 1, 2 and 3 pass to the cast; for example 0 or 4 throws
            // InvalidDataException.
            if (levelByte == 0 || levelByte > 3)
            {
                throw new InvalidDataException(string.Format("Invalid topic details level: {0}.", levelByte));
            }
            return new GetTopicDetailsRequest(topicPath, (TopicDetailsLevel)levelByte);
        }
    }
}
