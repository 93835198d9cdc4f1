using System.IO;

namespace EvteNex.ClientInterface.Messaging
{
    /// <summary>
    /// A message sent or received on a connection: a type byte followed by the body.
    /// </summary>
    internal interface IMessage
    {
        /// <summary>
        /// The type of the message.
        /// </summary>
        MessageType Type { get; }

        /// <summary>
        /// The size of the message body in bytes.
        /// </summary>
        int Size { get; }

        /// <summary>
        /// Writes the message, type byte first, to the given stream.
        /// </summary>
        /// <param name="outputStream">The stream to write to.</param>
        void Write(Stream outputStream);
    }
}
