using EvteNex.ClientInterface.Messaging;
using EvteNex.DiffusionCore.Buffering;

namespace EvteNex.ClientInterface.Core.Connection.Connectors
{
    /// <summary>
    /// Turns a received type byte and the bytes after it into a message.
    /// </summary>
    internal interface IMessageParser
    {
        /// <summary>
        /// Parses a message.
        /// </summary>
        /// <param name="messageType">The first byte of the message: the type and the encoding.</param>
        /// <param name="source">The buffer positioned at the message body.</param>
        /// <returns>The message.</returns>
        IMessage ParseMessage(byte messageType, ByteBuffer source);
    }
}
