/*
 * Encodes an unsubscribe-all request as a single selector string and decodes it back into a new
 * request.
 */
using System.IO;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Subscription
{
    /// <summary>
    /// A serializer for the <see cref="UnsubscribeAllRequest"/> class.
    /// </summary>
    internal sealed class UnsubscribeAllRequestSerializer
        : AbstractSerializer<UnsubscribeAllRequest>
    {
        /// <inheritdoc/>
        public override void Write(Stream output, UnsubscribeAllRequest value)
        {
            EncodedDataCodec.WriteString(output, value.TopicSelector);
        }

        /// <inheritdoc/>
        protected override UnsubscribeAllRequest ReadUnchecked(Stream input)
        {
            // The whole payload is this one string; nothing else is read from the stream.
            var topic = EncodedDataCodec.ReadString(input);

            return new UnsubscribeAllRequest(topic);
        }
    }
}
