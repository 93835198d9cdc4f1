/*
 * Writes an update topic set request as just its topic path and value bytes, with no conversation
 * id, and reads the two back in the same order.
 */
using System.IO;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// Serialiser for <see cref="UpdateTopicSetRequest"/> instances.
    /// </summary>
    internal sealed class UpdateTopicSetRequestSerialiser : AbstractSerialiser<UpdateTopicSetRequest>
    {
        /// <inheritdoc></inheritdoc>
        public override void Write(Stream output, UpdateTopicSetRequest value)
        {
            EncodedDataCodec.WriteString(output, value.TopicPath);
            EncodedDataCodec.WriteBytes(output, value.Value);
        }

        /// <inheritdoc></inheritdoc>
        protected override UpdateTopicSetRequest ReadUnchecked(Stream input)
        {
            var topicPath = EncodedDataCodec.ReadString(input);
            // The value bytes follow the path directly, and ReadBytes takes them only after
            // ReadString has consumed the path.
            var value = EncodedDataCodec.ReadBytes(input);
            return new UpdateTopicSetRequest(topicPath, value);
        }
    }
}
