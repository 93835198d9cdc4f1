/*
 * Encodes a subscription request as session id, selector and scope, in that order, and reads them
 * back in the same order. Session ids are delegated to the supplied SessionIdSerializer, which the
 * constructor requires.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Session;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Subscription
{
    /// <summary>
    /// A serializer for the <see cref="SubscriptionRequest"/> class.
    /// </summary>
    internal sealed class SubscriptionRequestSerializer
        : AbstractSerializer<SubscriptionRequest>
    {
        private readonly SessionIdSerializer sessionIdSerializer;

        /// <summary>
        /// Creates a new <see cref="SubscriptionRequestSerializer"/>
        /// instance.
        /// </summary>
        /// <param name="idSerializer">
        /// The <see cref="SessionIdSerializer"/>.
        /// </param>
        public SubscriptionRequestSerializer(SessionIdSerializer idSerializer)
        {
            // A null serializer is rejected here, so Write and ReadUnchecked can use it without
            // checks.
            sessionIdSerializer = idSerializer ?? throw new ArgumentNullException(nameof(idSerializer));
        }

        /// <inheritdoc/>
        public override void Write(Stream output, SubscriptionRequest value)
        {
            // The write order here must match the read order below, because the fields carry no
            // tags and are read purely by position.
            sessionIdSerializer.Write(output, value.SessionId);
            EncodedDataCodec.WriteString(output, value.TopicSelector);
            EncodedDataCodec.WriteString(output, value.Scope);
        }

        /// <inheritdoc/>
        protected override SubscriptionRequest ReadUnchecked(Stream input)
        {
            var sessionId = sessionIdSerializer.Read(input);
            var topicSelector = EncodedDataCodec.ReadString(input);
            var scope = EncodedDataCodec.ReadString(input);

            // The constructor throws ArgumentNullException if any decoded value is null.
            return new SubscriptionRequest(
                sessionId,
                topicSelector,
                scope);
        }
    }
}
