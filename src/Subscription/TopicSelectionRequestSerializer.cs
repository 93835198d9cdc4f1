/*
 * Encodes a topic selection request as two strings, the selector and then the scope, and reads
 * them back in the same order. Unlike the subscription request, it carries no session id.
 */
using System.IO;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Subscription
{
    /// <summary>
    /// A serializer for the <see cref="TopicSelectionRequest"/> class.
    /// </summary>
    internal sealed class TopicSelectionRequestSerializer
        : AbstractSerializer<TopicSelectionRequest>
    {
        /// <inheritdoc/>
        public override void Write(Stream output, TopicSelectionRequest value)
        {
            // The read order below must match this write order, because the strings are identified
            // only by position.
            EncodedDataCodec.WriteString(output, value.TopicSelector);
            EncodedDataCodec.WriteString(output, value.Scope);
        }

        /// <inheritdoc/>
        protected override TopicSelectionRequest ReadUnchecked(Stream input)
        {
            var topic = EncodedDataCodec.ReadString(input);
            var scope = EncodedDataCodec.ReadString(input);

            return new TopicSelectionRequest(topic, scope);
        }
    }
}
