using System;
using System.IO;
using EvteNex.ClientInterface.Session;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.Subscription
{
    /// <summary>
    /// A serializer for GetSelectorsRequest objects.
    /// </summary>
    internal sealed class GetSelectorsRequestSerializer : AbstractSerializer<GetSelectorsRequest>
    {
        /// <summary>
        /// Serializer for session ids.
        /// </summary>
        private readonly SessionIdSerializer sessionIdSerializer;

        /// <summary>
        /// Initializes a new instance of <see cref="GetSelectorsRequestSerializer"/>.
        /// </summary>
        ///
        /// <param name="idSerializer">The SessionIdSerializer to serialize the session id.</param>
        public GetSelectorsRequestSerializer(SessionIdSerializer idSerializer)
        {
            // The session id is the only content of this message, so the wire form is just the
            // serialized id.
            sessionIdSerializer = idSerializer ?? throw new ArgumentNullException(nameof(idSerializer));
        }

        /// <inheritdoc/>
        public override void Write(Stream output, GetSelectorsRequest value)
        {
            sessionIdSerializer.Write(output, value.SessionId);
        }

        /// <inheritdoc/>
        protected override GetSelectorsRequest ReadUnchecked(Stream input)
        {
            // Reading goes through the constructor, so a null id from the id serializer throws
            // ArgumentNullException.
            return new GetSelectorsRequest(sessionIdSerializer.Read(input));
        }
    }
}
