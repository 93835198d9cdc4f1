using System;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.IO;
using System.Linq;
using System.Threading;
using NLog;
using EvteNex.ClientInterface;
using EvteNex.ClientInterface.Messaging;
using EvteNex.DiffusionCore.Buffering;
using EvteNex.DiffusionCore.Connection.Connectors.ExternalClient;
using EvteNex.DiffusionCore.Enums;
using EvteNex.DiffusionCore.ExtensionMethods;

namespace EvteNex.DiffusionCore.Connection.Sockets
{
    /// <summary>
    /// <see cref="ClientSocket"/> represents the necessary peer
    /// to <see cref="ServerSocket"/> accessible from within the Diffusion
    /// server implementation.  These client-side sockets are passed to their
    /// associated protocol in order to communicate with the remote server.
    /// </summary>
    
    internal sealed class ClientSocket : IClientSocket
    {
        private static readonly Logger LOG  = LogManager.GetCurrentClassLogger();
        
        private readonly ServerDetails serverDetails;

        private Socket socket;
        private Stream stream;
        private Stream bufferedStream;

        private bool isDisposed;

        public ClientSocket(ServerDetails serverDetails)
        {
            // Without server details the socket falls back to a plain websocket connection on
            // localhost port 8080.
            this.serverDetails = serverDetails ?? new ServerDetails("ws://localhost:8080");
        }

        ~ClientSocket()
        {
            Dispose(false);
        }

        /// <summary>
        /// <para>
        /// Ensures that the underlying socket connection is connected and ready for
        /// communication with the remote server.
        /// </para>
        /// <para>
        /// This method must be called <em>before</em> <see cref="Write"/> and <see cref="Read"/>
        /// will work as expected.
        /// </para>
        /// 
        /// </summary>
        
        public void Connect()
        {
            // Calling Connect again on an already connected instance does nothing, so the
            // connection parameters cannot be changed by reconnecting.
            if (this.socket != null)
            {
                return;
            }

            bool sslRequired = this.serverDetails.TransportType == ClientTransportType.WEBSOCKETSSL;

            IProxyConnector proxyConnector = this.serverDetails.ProxyConnector;

            if (proxyConnector != null)
            {
                // A proxy connector supplies an already connected socket, so the buffer sizes,
                // timeouts and keep-alive settings below are skipped for that path.
                socket = proxyConnector.DoHandshake(this.serverDetails);
            }
            else
            {
                var ip = ResolveIpEndPoint(this.serverDetails.Url.Host, this.serverDetails.Url.Port);

                LOG.Info("Connecting to IP endpoint: {0}", ip);

                this.socket = new Socket(ip.AddressFamily, SocketType.Stream, ProtocolType.Tcp)
                {
                    SendBufferSize = this.serverDetails.OutputBufferSize,
                    ReceiveBufferSize = this.serverDetails.InputBufferSize,
                    ReceiveTimeout = this.serverDetails.ConnectionTimeout,
                    SendTimeout = (int)Math.Max(Math.Min(int.MaxValue, this.serverDetails.WriteTimeout), int.MinValue),
                    NoDelay = false,
                    Blocking = true
                };
                this.socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, 0);

                // Because SSL may take a little while to set itself up, give us a little extra headroom for the
                // authentication of the client.
                if (sslRequired)
                {
                    // Doubling the receive timeout gives the TLS handshake extra time, for example
                    // 10000 ms becomes 20000 ms.
                    this.socket.ReceiveTimeout = this.serverDetails.ConnectionTimeout*2;
                }

                try
                {
                    socket.Connect(ip);
                }
                catch (Exception)
                {
                    // The socket is closed before rethrowing so a failed connect does not leak it;
                    // the field is cleared so that a later Connect can try again.
                    this.socket.Close();
                    this.socket = null;
                    throw;
                }
            }

            LOG.Info("Processing Handshake");
            // Passing true makes the stream own the socket, so disposing the stream chain also
            // closes the socket.
            var normalStream = new NetworkStream(this.socket, true);

            if (sslRequired)
            {
                var sslStream = new SslStream(normalStream,
                                              false,
                                              this.serverDetails.RemoteCertificateValidationCallback);
                // The host name is what the server certificate is checked against, so connecting
                // by IP address needs a certificate for that address.
                sslStream.AuthenticateAsClient(this.serverDetails.Url.Host);
                stream = sslStream;
            }
            else
            {
                this.stream = normalStream;
            }

            // The buffer size follows the socket send buffer, so message frames are gathered and
            // sent together on Flush.
            this.bufferedStream = new BufferedStream(this.stream, this.socket.SendBufferSize);
        }

        private static IPEndPoint ResolveIpEndPoint(string host, int port)
        {
            IPAddress address;
            if (IPAddress.TryParse(host, out address))
            {
                return new IPEndPoint(address, port);
            }
            IPAddress[] hostEntry;
            try
            {
                hostEntry = Dns.GetHostAddresses(host);
            }
            catch (Exception e)
            {
                // Resolution errors are surfaced as ArgumentException with only the message; the
                // original exception type and stack are not kept.
                throw new ArgumentException(e.Message);
            }
      
            if (hostEntry == null || hostEntry.Length == 0)
            {
                LOG.Error("Unable to resolve address list for host: {0}", host);
                throw new ArgumentException("ERROR: Unable to resolve address list for host: " + host);
            }

            // A loopback address is preferred when DNS returns several, otherwise the first
            // address is used with no fallback to the others.
            var hostAddress = hostEntry.FirstOrDefault(IPAddress.IsLoopback);

            if (hostAddress != null)
            {
                LOG.Info("IS localhost...");
                IPEndPoint ret = new IPEndPoint(hostAddress, port);
                LOG.Info("IP endpoint: " + ret);
                return ret;
            }
            LOG.Info("NOT localhost...");
            return new IPEndPoint(hostEntry[0], port);
        }

        /// <summary>
        /// <para>
        /// Clears the send and receive timeouts of the socket connection before it
        /// is handed over to a peer that will be using the socket's input stream.
        /// </para>
        /// <para>
        /// This method is called by protocol in the case where they
        /// pass a socket onto some other entity prepared to <em>read</em>
        /// from the sockets input stream.
        /// </para>
        /// 
        /// </summary>
        
        public void PrepareReceiveMode()
        {
            if (this.socket != null)
            {
                // A value of -1 means no timeout, so reads then block until data arrives or the
                // connection closes.
                this.socket.ReceiveTimeout = -1;
                this.socket.SendTimeout = -1;
            }
        }

        /// <summary>
        /// <para>
        /// Blocking call to send the data contained in the buffer to the remote
        /// endpoint.
        /// </para>
        /// 
        /// </summary>
        /// <param name="buffer">the data to send</param>
        public void Write(ByteBuffer buffer)
        {
            ByteBuffer liveData = null;
            if (buffer.HasRemaining)
            {
                // Only the unread part is sent when the buffer has data left; an exhausted buffer
                // is instead sent in full from index 0 to its limit.
                liveData = buffer.GetRemainder();
            }
            else
            {
                liveData = new ByteBuffer(buffer.Limit, true);
                liveData.Put(buffer.Bytes, 0, buffer.Limit);
                liveData.Flip();
            }

            // This writes directly to the stream, bypassing the buffered stream, so it must not
            // interleave with unflushed message frames.
            this.stream.Write(liveData.Bytes, 0, liveData.Limit);            
        }

        public void Write(IMessage message)
        {
            bufferedStream.WriteByte(WebSocketConstants.BINARY_FRAME_PREFIX);
            // One byte is added to the message size to cover an extra byte counted in the frame
            // length. A size of 200 gives 201, which takes the two byte length form.
            int length = message.Size  + 1;
            // Byte 2 (or more): represents length of rest of frame
            if (length < 126)
            {
                bufferedStream.WriteByte((byte) length);
            }
            else if (length < 65536)
            {
                bufferedStream.WriteByte(WebSocketConstants.PAYLOAD_LENGTH_SIZE_2);
                // Lengths from 32768 to 65535 overflow a short into a negative value, but the two
                // big-endian bytes written are still the intended unsigned length.
                var sizeBytes = FlexibleBitConverter.GetBytes((short) length, ByteOrder.MostSignificantByte);
                bufferedStream.Write(sizeBytes, 0, sizeBytes.Length);
            }
            else
            {
                bufferedStream.WriteByte(WebSocketConstants.PAYLOAD_LENGTH_SIZE_8);
                var sizeBytes = FlexibleBitConverter.GetBytes((long)length, ByteOrder.MostSignificantByte);
                bufferedStream.Write(sizeBytes, 0, sizeBytes.Length);
            }

            // This writes the message out.
            message.Write(bufferedStream);
        }

        public void Flush()
        {
            bufferedStream.Flush();
        }

        public ReadResult Read(byte[] buffer)
        {
            int pullCount = this.stream.Read(buffer, 0, buffer.Length);

            return new ReadResult(pullCount);
        }

        /// <summary>
        /// <para>
        /// Closes the client socket, releasing the underlying connection resource.
        /// </para>
        /// <para>
        /// This method must be called on a client socket in order to release its
        /// resources or at least indicate that no further interaction will occur
        /// using this <see cref="ClientSocket"/>.
        /// </para>
        /// 
        /// </summary>
        public void Close()
        {
            this.Dispose();
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }
            if (disposing)
            {
                // Each field is taken with Interlocked.Exchange so that concurrent Dispose calls
                // release each resource once.
                var bufferedStream = Interlocked.Exchange(ref this.bufferedStream, null);
                if (bufferedStream != null)
                {
                    Interlocked.Exchange(ref this.stream, null);
                    Interlocked.Exchange(ref this.socket, null);
                    // Disposing the buffered stream cascades through the SSL or network stream to
                    // the socket, which is why the other fields are just cleared.
                    bufferedStream.SafeDispose();
                }
                else
                {
                    var socket = Interlocked.Exchange(ref this.socket, null);
                    if (socket != null)
                    {
                        try
                        {
                            // Without streams the socket is shut down explicitly; a failure here
                            // is only logged so that disposal still completes.
                            socket.Shutdown(SocketShutdown.Both);
                        }
                        catch (SocketException tex)
                        {
                            LOG.Debug("Socket shutdown error: {0}", tex.Message);
                        }
                        socket.SafeDispose();
                    }
                }
            }

            // Finalization is suppressed even on the finalizer path, and the flag makes later
            // Dispose calls return at once.
            GC.SuppressFinalize(this);
            isDisposed = true;
        }
    }
}
