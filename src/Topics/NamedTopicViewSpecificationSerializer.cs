/*
 * Writes a NamedTopicViewSpecification to a stream as two encoded strings, name then
 * specification, and reads it back by decoding the same two strings in that order.
 */
namespace EvteNex.ClientInterface.Topics
{
    using System.IO;
    using EvteNex.DiffusionCore.Serialization;
    using EvteNex.DiffusionCore.Serialization.Encoding;

    /// <summary>
    /// Serializer for <see cref="NamedTopicViewSpecification"/>.
    /// </summary>
    internal sealed class NamedTopicViewSpecificationSerializer : AbstractSerializer<NamedTopicViewSpecification>
    {
        /// <inheritdoc />
        public override void Write(Stream output, NamedTopicViewSpecification value)
        {
            // The name must come first, because ReadUnchecked decodes the first string as the
            // name.
            EncodedDataCodec.WriteString(output, value.Name);
            EncodedDataCodec.WriteString(output, value.Specification);
        }

        /// <inheritdoc />
        protected override NamedTopicViewSpecification ReadUnchecked(Stream input)
        {
            // Mirrors Write's order, so the first string read is taken as the name and the second
            // as the specification.
            var name = EncodedDataCodec.ReadString(input);
            var specification = EncodedDataCodec.ReadString(input);
            return new NamedTopicViewSpecification(name, specification);
        }
    }
}
