using System.IO;
using EvteNex.ClientInterface.Messaging;

namespace EvteNex.ClientInterface.Connection
{
    /// <summary>
    /// A connection protocol defines the message transport and encoding.
    /// </summary>
    internal interface IConnectionProtocol
    {
        /// <summary>
        /// Write a message on an output stream.
        /// The details of this are defined by this protocol.
        /// </summary>
        void Write(IMessage message, Stream outputStream);
    }
}
