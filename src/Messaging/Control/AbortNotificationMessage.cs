using System.IO;

namespace EvteNex.ClientInterface.Messaging.Control
{
    /// <summary>
    /// Abort notification message.
    /// </summary>
    /// <remarks>
    /// Abort notifications messages are sent from the client to the server and
    /// from the server to the client. This type of message indicates that neither
    /// node will be sending any further messages.
    /// 
    /// Upon receipt of an abort notification message, the recipient should immediately
    /// close the connection without sending any further messages.
    /// </remarks>
    internal sealed class AbortNotificationMessage : IMessage
    {
        /// <summary>
        /// Singleton instance of this message.
        /// </summary>
        public static readonly AbortNotificationMessage INSTANCE = new AbortNotificationMessage();

        /// <see cref="IMessage.Type"/>
        public MessageType Type { get { return MessageType.ABORT; } }

        /// <see cref="IMessage.Size"/>
        public int Size { get { return 0; } }

        /// <summary>
        /// Constructs a new <see cref="AbortNotificationMessage"/> instance.
        /// </summary>
        private AbortNotificationMessage()
        {
        }

        /// <see cref="IMessage.Write"/>
        public void Write(Stream outputStream)
        {
            // Abort messages can be created but not written by this class.
            throw new System.NotSupportedException();
        }
    }
}
