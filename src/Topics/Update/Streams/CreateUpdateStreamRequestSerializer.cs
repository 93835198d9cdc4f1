/*
 * Writes and reads requests to create an update stream without a value: a path string, a topic
 * type byte, and then the constraint through the injected UpdateConstraintSerializer.
 * ReadUnchecked reads the fields in the order Write wrote them.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    /// <summary>
    /// Serializes requests to create an update stream.
    /// </summary>
    /// <since>5.10</since>
    internal sealed class CreateUpdateStreamRequestSerializer : AbstractSerializer<CreateUpdateStreamRequest>
    {
        public static int GetSize(CreateUpdateStreamRequest value)
        {
            // The estimate is a fixed 5 plus the path's character count and the constraint size. A
            // 3-character path with a constraint of size c gives 8 + c.
            return 5 + value.Path.Length + UpdateConstraintSerializer.GetSize(value.Constraint);
        }
        private readonly UpdateConstraintSerializer constraintSerializer;

        /// <since>5.10</since>
        public CreateUpdateStreamRequestSerializer(UpdateConstraintSerializer constraintSerializer)
        {
            this.constraintSerializer = constraintSerializer
                ?? throw new ArgumentNullException("constraintSerializer");
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        public override void Write(Stream output, CreateUpdateStreamRequest value)
        {
            EncodedDataCodec.WriteString(output, value.Path);
            EncodedDataCodec.WriteByte(output, TopicTypeConverter.ToByte(value.TopicType));
            // The constraint comes last, so the constraint serializer reads the rest of the
            // request.
            constraintSerializer.Write(output, value.Constraint);
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        protected override CreateUpdateStreamRequest ReadUnchecked(Stream input)
        {
            string path = EncodedDataCodec.ReadString(input);
            TopicType topicType = TopicTypeConverter.FromByte(EncodedDataCodec.ReadByte(input));
            Client.Features.IUpdateConstraint constraint = constraintSerializer.Read(input);
            // The constructor's null checks apply to the values read here as well.
            return new CreateUpdateStreamRequest(path, topicType, constraint);
        }
    }
}
