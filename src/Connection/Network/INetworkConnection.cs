using System;
using System.IO;
using EvteNex.DiffusionCore.Connection.Sockets;

namespace EvteNex.ClientInterface.Connection.Network
{
    /// <summary>
    ///     A network connection to the server.
    /// </summary>
    internal interface INetworkConnection : IDisposable
    {
        /// <summary>
        ///     Gets the inbound stream.
        /// </summary>
        Stream InboundStream { get; }

        /// <summary>
        ///     Gets the outbound stream.
        /// </summary>
        Stream OutboundStream { get; }

        /// <summary>
        ///     Gets the read timeout.
        /// </summary>
        int ReadTimeout { get; }

        /// <summary>
        ///     Gets the write timeout.
        /// </summary>
        int WriteTimeout { get; }

        /// <summary>
        ///     Sets the write timeout.
        /// </summary>
        /// <param name="timeoutInMilliseconds">The timeout in milliseconds.</param>
        void SetWriteTimeout(int timeoutInMilliseconds);

        /// <summary>
        ///     Sets the read timeout.
        /// </summary>
        /// <param name="timeoutInMilliseconds">The timeout in milliseconds.</param>
        void SetReadTimeout(int timeoutInMilliseconds);

        /// <summary>
        ///     Reads into the given buffer.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <returns>The result of the read.</returns>
        ReadResult Read(byte[] buffer);
    }
}
