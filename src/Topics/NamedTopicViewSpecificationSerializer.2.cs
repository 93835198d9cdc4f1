/*
 * Encodes a named topic-view specification as two strings, name then specification, and decodes
 * them in the same order into a new instance.
 */
using System.IO;
using EvteNex.DiffusionCore.Serialization;
using static EvteNex.DiffusionCore.Serialization.Encoding.EncodedDataCodec;

namespace EvteNex.ClientInterface.Topics
{
    /// <summary>
    /// Serializes a <see cref="NamedTopicViewSpecification"/>
    /// </summary>
    internal sealed class NamedTopicViewSpecificationSerializer : AbstractSerializer<NamedTopicViewSpecification>
    {
        /// <inheritdoc />
        public override void Write(Stream output, NamedTopicViewSpecification value)
        {
            WriteString(output, value.Name);
            WriteString(output, value.Specification);
        }

        /// <inheritdoc />
        protected override NamedTopicViewSpecification ReadUnchecked(Stream input)
        {
            // Reads must follow the write order; swapping these two calls would silently swap name
            // and specification on every decoded value.
            var name = ReadString(input);
            var specification = ReadString(input);
            return new NamedTopicViewSpecification(name, specification);
        }
    }
}
