/*
 * Encodes an unsubscribe-all control request as the selector string followed by the session id,
 * and reads them in that order. This is the reverse of SubscriptionRequestSerializer, which writes
 * the session id first.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Session;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Subscription
{
    /// <summary>
    /// A serializer for the <see cref="UnsubscribeAllControlRequest"/> class.
    /// </summary>
    internal sealed class UnsubscribeAllControlRequestSerializer
        : AbstractSerializer<UnsubscribeAllControlRequest>
    {
        private readonly SessionIdSerializer sessionIdSerializer;

        /// <summary>
        /// Creates a new
        /// <see cref="UnsubscribeAllControlRequestSerializer"/> instance.
        /// </summary>
        /// <param name="idSerializer">
        /// The <see cref="SessionIdSerializer"/>.
        /// </param>
        public UnsubscribeAllControlRequestSerializer(SessionIdSerializer idSerializer)
        {
            // A null serializer fails at construction instead of on the first message written or
            // read.
            sessionIdSerializer = idSerializer ?? throw new ArgumentNullException(nameof(idSerializer));
        }

        /// <inheritdoc/>
        public override void Write(Stream output, UnsubscribeAllControlRequest value)
        {
            // The selector goes before the session id, and ReadUnchecked must keep the same order.
            EncodedDataCodec.WriteString(output, value.TopicSelector);
            sessionIdSerializer.Write(output, value.SessionId);
        }

        /// <inheritdoc/>
        protected override UnsubscribeAllControlRequest ReadUnchecked(Stream input)
        {
            var topic = EncodedDataCodec.ReadString(input);
            var sessionId = sessionIdSerializer.Read(input);

            return new UnsubscribeAllControlRequest(topic, sessionId);
        }
    }
}
