/*
 * Serializes ping responses with an empty body: writing emits no bytes, and reading returns the
 * one shared response instance.
 */
using System.IO;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.Services.Commands.Ping
{
    /// <summary>
    ///     A serializer for <see cref="PingResponse" />.
    /// </summary>
    internal sealed class PingResponseSerializer : AbstractSerializer<PingResponse>
    {
        /// <inheritdoc />
        protected override PingResponse ReadUnchecked(Stream inputStream)
        {
            // This method consumes no bytes from the stream, since a ping response has no body.
            return PingResponse.INSTANCE;
        }

        /// <inheritdoc />
        public override void Write(Stream outputStream, PingResponse value)
        {
            // No op.
        }
    }
}
