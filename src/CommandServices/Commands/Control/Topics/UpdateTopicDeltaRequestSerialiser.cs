using System.IO;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// Serialiser for <see cref="UpdateTopicDeltaRequest"/> instances.
    /// </summary>
    internal sealed class UpdateTopicDeltaRequestSerialiser : AbstractSerialiser<UpdateTopicDeltaRequest>
    {
        /// <inheritdoc></inheritdoc>
        public override void Write(Stream output, UpdateTopicDeltaRequest value)
        {
            // No conversation id is written here; the layout is path, a 32-bit slot written as 0,
            // then delta bytes.
            EncodedDataCodec.WriteString(output, value.TopicPath);
            EncodedDataCodec.WriteInt32(output, 0);
            EncodedDataCodec.WriteBytes(output, value.Delta);
        }

        /// <inheritdoc></inheritdoc>
        protected override UpdateTopicDeltaRequest ReadUnchecked(Stream input)
        {
            var topicPath = EncodedDataCodec.ReadString(input);
            // The slot must be read before the bytes to keep the stream in step.
            EncodedDataCodec.ReadInt32(input);
            var delta = EncodedDataCodec.ReadBytes(input);
            return new UpdateTopicDeltaRequest(topicPath, delta);
        }
    }
}
