using System.IO;

namespace EvteNex.ClientInterface.Messaging.Control
{
    /// <summary>
    /// Close request message.
    /// </summary>
    /// <remarks>
    /// Close request messages are sent from the client to the server and from the server
    /// to the client.
    /// 
    /// Upon receipt of a close request message, the recipient of the close request should compose
    /// a close acknowledgement to the sender, flush the out-going buffer and then close its
    /// communications channel. Any data received on the channel after receipt of the close request
    /// should be ignored.
    /// </remarks>
    internal sealed class CloseRequestMessage : IMessage
    {
        /// <summary>
        /// Singleton instance of this message.
        /// </summary>
        public static readonly CloseRequestMessage INSTANCE = new CloseRequestMessage();

        /// <see cref="IMessage.Type"/>
        public MessageType Type { get { return MessageType.CLOSE; } }

        /// <see cref="IMessage.Size"/>
        public int Size { get { return 0; } }

        /// <summary>
        /// Constructs a new <see cref="CloseRequestMessage"/> instance.
        /// </summary>
        private CloseRequestMessage()
        {
        }

        /// <see cref="IMessage.Write"/>
        public void Write(Stream outputStream)
        {
            // A close request is a single type byte with no body, which matches Size being 0.
            outputStream.WriteByte(this.Type.ToByte());
        }
    }
}
