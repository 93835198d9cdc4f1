using EvteNex.DiffusionCore.Buffering;
using EvteNex.ClientInterface.Messaging;
using System;

namespace EvteNex.DiffusionCore.Connection.Sockets
{
    /// <summary>
    /// Represents the outer semantics of a diffusion connection.
    /// </summary>
    internal interface IClientSocket : IDisposable
    {
        /// <summary>
        /// Connect to the identified server.
        /// </summary>
        void Connect();

        /// <summary>
        /// Close the connection.
        /// </summary>
        void Close();

        /// <summary>
        /// Switch mode to receive from channel.
        /// </summary>
        void PrepareReceiveMode();

        /// <summary>
        /// Write bytes to the destination.
        /// </summary>
        void Write(ByteBuffer buffer);

        /// <summary>
        /// Write the message to this socket.
        /// </summary>
        void Write(IMessage message);

        /// <summary>
        /// Flush all output pending on the output stream to its destination.
        /// </summary>
        void Flush();

        /// <summary>
        /// Read available bytes into the given buffer.
        /// </summary>
        /// <param name="buffer">the buffer to read into</param>
        /// <returns>the result of the read</returns>
        ReadResult Read(byte[] buffer);
    }
}
