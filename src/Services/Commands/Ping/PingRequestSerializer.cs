/*
 * Serializes ping requests with an empty body: writing emits no bytes, and reading returns the one
 * shared request instance.
 */
using System.IO;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.Services.Commands.Ping
{
    /// <summary>
    ///     A serializer for <see cref="PingRequest" />.
    /// </summary>
    internal sealed class PingRequestSerializer : AbstractSerializer<PingRequest>
    {
        /// <inheritdoc />
        protected override PingRequest ReadUnchecked(Stream inputStream)
        {
            // This method consumes no bytes from the stream, since a ping request has no body.
            return PingRequest.INSTANCE;
        }

        /// <inheritdoc />
        public override void Write(Stream outputStream, PingRequest value)
        {
            // No op.
        }
    }
}
