/*
 * Writes a set-topic request as a path string, a topic type byte, an Int32 value length followed
 * by the value bytes, and then the constraint through the injected UpdateConstraintSerializer.
 * ReadUnchecked reads the same fields in the same order, so Write and ReadUnchecked must change
 * together.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Topics.Update;
using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Topics.Update
{
    /// <summary>
    /// Serializes requests for immediate updates.
    /// </summary>
    /// <since>5.10</since>
    internal sealed class SetTopicRequestSerializer : AbstractSerializer<SetTopicRequest>
    {
        public static int GetSize(SetTopicRequest request)
        {
            // The estimate is a fixed 9 plus the character count of the path, the value length and
            // the constraint's own size. A 3-character path with a 10-byte value and a constraint
            // of size c gives 22 + c.
            return 9 + request.Path.Length + request.Value.Length
                    + UpdateConstraintSerializer.GetSize(request.Constraint);
        }

        private readonly UpdateConstraintSerializer constraintSerializer;

        /// <since>5.10</since>
        public SetTopicRequestSerializer(UpdateConstraintSerializer constraintSerializer)
        {
            // The constraint serializer is required, because both Write and ReadUnchecked delegate
            // the last field to it.
            this.constraintSerializer =
                    constraintSerializer ?? throw new ArgumentNullException("constraintSerializer");
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        public override void Write(Stream output, SetTopicRequest request)
        {
            EncodedDataCodec.WriteString(output, request.Path);
            EncodedDataCodec.WriteByte(output, TopicTypeConverter.ToByte(request.TopicType));
            EncodedDataCodec.WriteInt32(output, request.Value.Length);
            request.Value.CopyTo(output);
            constraintSerializer.Write(output, request.Constraint);
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        protected override SetTopicRequest ReadUnchecked(Stream input)
        {
            string path = EncodedDataCodec.ReadString(input);
            TopicType topicType = TopicTypeConverter.FromByte(EncodedDataCodec.ReadByte(input));
            // This read must consume exactly what the length and copy steps in Write produced, or
            // the constraint read that follows starts at the wrong position.
            byte[] value = EncodedDataCodec.ReadBytes(input);
            IUpdateConstraint constraint = constraintSerializer.Read(input);
            // The array is wrapped whole, from offset 0 for its full length.
            return new SetTopicRequest(path, topicType, new Data.Bytes(value, 0, value.Length), constraint);
        }
    }
}
