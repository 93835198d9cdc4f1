/*
 * A ping response has no body: Write emits no bytes and reading consumes none.
 */
using System.IO;
using EvteNex.DiffusionCore.Serialisation;

namespace EvteNex.ClientInterface.Services.Commands.Ping
{
    /// <summary>
    /// Serialises ping response command messages.
    /// </summary>
    internal sealed class PingResponseSerialiser : AbstractSerialiser<PingResponse>
    {
        /// <inheritdoc/>
        protected override PingResponse ReadUnchecked(Stream inputStream)
        {
            // Returns the shared instance without reading the stream, so the stream position does
            // not move.
            return PingResponse.INSTANCE;
        }

        /// <inheritdoc/>
        public override void Write(
            Stream outputStream,
            PingResponse value)
        {
        }
    }
}
