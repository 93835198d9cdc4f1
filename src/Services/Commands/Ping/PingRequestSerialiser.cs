/*
 * A ping request has no body: Write emits no bytes and reading consumes none.
 */
using System.IO;
using EvteNex.DiffusionCore.Serialisation;

namespace EvteNex.ClientInterface.Services.Commands.Ping
{
    /// <summary>
    /// Serialises ping request command messages.
    /// </summary>
    internal sealed class PingRequestSerialiser : AbstractSerialiser<PingRequest>
    {
        /// <inheritdoc/>
        protected override PingRequest ReadUnchecked(Stream inputStream)
        {
            // Returns the shared instance without reading the stream, so the stream position does
            // not move.
            return PingRequest.INSTANCE;
        }

        /// <inheritdoc/>
        public override void Write(
            Stream outputStream,
            PingRequest value)
        {
        }
    }
}
