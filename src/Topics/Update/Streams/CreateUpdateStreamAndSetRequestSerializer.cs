/*
 * Writes and reads requests to create an update stream with an initial value. The wire order is
 * path string, topic type byte, Int32 value length with the value bytes, and then the constraint
 * through the injected UpdateConstraintSerializer. ReadUnchecked mirrors Write field by field, so
 * a change to one needs the same change to the other, and GetSize must keep matching them.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Utils;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    /// <summary>
    /// Serializes requests to create an update stream and set a value.
    /// </summary>
    /// <since>5.10</since>
    internal sealed class CreateUpdateStreamAndSetRequestSerializer : AbstractSerializer<CreateUpdateStreamAndSetRequest>
    {
        public static int GetSize(CreateUpdateStreamAndSetRequest request)
        {
            // The estimate is a fixed 9 plus the path's character count, the value length and the
            // constraint size. A 4-character path with a 6-byte value and a constraint of size c
            // gives 19 + c.
            return 9 + request.Path.Length + request.Value.Length
                    + UpdateConstraintSerializer.GetSize(request.Constraint);
        }
        private readonly UpdateConstraintSerializer constraintSerializer;

        /// <since>5.10</since>
        public CreateUpdateStreamAndSetRequestSerializer(UpdateConstraintSerializer constraintSerializer)
        {
            // A null serializer is refused here rather than failing later, partway through writing
            // a request.
            this.constraintSerializer = constraintSerializer
                ?? throw new ArgumentNullException("constraintSerializer");
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        public override void Write(Stream output, CreateUpdateStreamAndSetRequest request)
        {
            EncodedDataCodec.WriteString(output, request.Path);
            EncodedDataCodec.WriteByte(output, TopicTypeConverter.ToByte(request.TopicType));
            EncodedDataCodec.WriteInt32(output, request.Value.Length);
            request.Value.CopyTo(output);
            constraintSerializer.Write(output, request.Constraint);
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        protected override CreateUpdateStreamAndSetRequest ReadUnchecked(Stream input)
        {
            string path = EncodedDataCodec.ReadString(input);
            TopicType topicType = TopicTypeConverter.FromByte(EncodedDataCodec.ReadByte(input));
            // Reads the value bytes that the length and copy steps in Write produced; the
            // constraint read comes after them.
            byte[] value = EncodedDataCodec.ReadBytes(input);
            Client.Features.IUpdateConstraint constraint = constraintSerializer.Read(input);
            // The whole array, from offset 0 to its length, becomes the request value.
            return new CreateUpdateStreamAndSetRequest(path, topicType, new Data.Bytes(value, 0, value.Length), constraint);
        }
    }
}
