using System.IO;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Topics
{
    /// <summary>
    /// Serializes <see cref="TopicView"/> objects.
    /// </summary>
    ///
    /// <since>6.0.0</since>
    /// <preliminary>
    /// This type is currently in preliminary form and is subject to change in future releases.
    /// </preliminary>
    internal sealed class TopicViewSerializer : AbstractSerializer<TopicView>
    {
        /// <inheritdoc />
        public sealed override void Write(Stream output, TopicView value)
        {
            // Fields are written as name, specification, roles; ReadUnchecked must read them back
            // in exactly this order.
            EncodedDataCodec.WriteString(output, value.Name);
            EncodedDataCodec.WriteString(output, value.Specification);
            WriteReadonlyStrings(output, value.Roles);
        }

        /// <inheritdoc />
        protected override TopicView ReadUnchecked(Stream input)
        {
            var name = EncodedDataCodec.ReadString(input);
            var specification = EncodedDataCodec.ReadString(input);
            // The constructor rejects nulls, so a stream that yields a null field makes the read
            // fail.
            var roles = ReadStrings(input);

            return new TopicView(name, specification, roles);
        }
    }
}
