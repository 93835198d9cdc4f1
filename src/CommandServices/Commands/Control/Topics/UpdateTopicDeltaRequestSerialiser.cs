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
            // No conversation id is written here; the layout is path, 32-bit delta id, then delta
            // bytes.
            EncodedDataCodec.WriteString(output, value.TopicPath);
            EncodedDataCodec.WriteInt32(output, value.DeltaId);
            EncodedDataCodec.WriteBytes(output, value.Delta);
        }

        /// <inheritdoc></inheritdoc>
        protected override UpdateTopicDeltaRequest ReadUnchecked(Stream input)
        {
            var topicPath = EncodedDataCodec.ReadString(input);
            // The delta id must be read before the bytes to keep the stream in step.
            var deltaId = EncodedDataCodec.ReadInt32(input);
            var delta = EncodedDataCodec.ReadBytes(input);
            return new UpdateTopicDeltaRequest(topicPath, deltaId, delta);
        }
    }
}
