/*
 * Encodes a topic selection as its selector string followed by one flag byte, and decodes it in
 * the same order. Only DESELECT survives a round trip as itself; every other selection type is
 * read back as SELECT.
 */
using System.IO;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Subscription
{
    /// <summary>
    /// A serializer for the <see cref="StringTopicSelection"/> class.
    /// </summary>
    internal sealed class StringTopicSelectionSerializer
        : AbstractSerializer<StringTopicSelection>
    {
        /// <inheritdoc/>
        public override void Write(Stream output, StringTopicSelection value)
        {
            EncodedDataCodec.WriteString(output, value.SelectorExpression);

            // Preserve old behaviours so send 1 for DESELECT operations
            if (value.Type == TopicSelectionType.DESELECT)
            {
                EncodedDataCodec.WriteByte(output, 1);
            }
            else
            {
                EncodedDataCodec.WriteByte(output, 0);
            }
        }

        /// <inheritdoc/>
        protected override StringTopicSelection ReadUnchecked(Stream input)
        {
            var topic = EncodedDataCodec.ReadString(input);
            var type = EncodedDataCodec.ReadByte(input);

            // Only a byte value of exactly 1 decodes to DESELECT; 0 or any other value decodes to
            // SELECT.
            return new StringTopicSelection(topic,
                type == 1 ? TopicSelectionType.DESELECT : TopicSelectionType.SELECT);
        }
    }
}
