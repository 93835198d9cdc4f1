using System;
using System.Net;

namespace EvteNex.ClientInterface.Network
{
    /// <summary>
    /// Configuration settings for a connection to the Diffusion&#0153; Platform.
    /// </summary>
    internal sealed class Settings
    {
        /// <summary>
        /// Default size, in bytes, of the input connection buffer.
        /// </summary>
        public const int DEFAULT_INPUT_BUFFER_SIZE_IN_BYTES = 8192;

        /// <summary>
        /// Default size, in bytes, of the output connection buffer.
        /// </summary>
        public const int DEFAULT_OUTPUT_BUFFER_SIZE_IN_BYTES = 8192;

        /// <summary>
        /// Minimum buffer size, in bytes, of an input or output connection buffer.
        /// </summary>
        public const int MINIMUM_BUFFER_SIZE_IN_BYTES = 64;

        /// <summary>
        /// The remote port.
        /// </summary>
        public int RemotePort { get; private set; }

        /// <summary>
        /// The remote host.
        /// </summary>
        public string RemoteHost { get; private set; }

        /// <summary>
        /// The local end point, or null if unspecified.
        /// </summary>
        public IPEndPoint LocalEndPoint { get; private set; }

        /// <summary>
        /// The size of the input connection buffer.
        /// </summary>
        public int InputBufferSize { get; private set; }

        /// <summary>
        /// The size of the output connection buffer.
        /// </summary>
        public int OutputBufferSize { get; private set; }

        /// <summary>
        ///     <c>True</c> if this instance is encrypted.
        /// </summary>
        public bool IsSecure { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Settings"/> class with the given values.
        /// </summary>
        /// <param name="remoteHost">Server host name. Must not be null.</param>
        /// <param name="remotePort">
        /// Server port. Must be a value from <see cref="IPEndPoint.MinPort"/> to
        /// <see cref="IPEndPoint.MaxPort"/> inclusive.
        /// </param>
        /// <param name="localEndPoint">
        /// <see cref="IPEndPoint"/> to bind the client end of the connection to;
        /// or null to allow the system to choose.
        /// Defaults to the empty binding.
        /// </param>
        /// <param name="inputBufferSize">
        /// The size of the input connection buffer.
        /// Must not be less than <see cref="MINIMUM_BUFFER_SIZE_IN_BYTES"/>.
        /// </param>
        /// <param name="outputBufferSize">
        /// The size of the output connection buffer.
        /// Must not be less than <see cref="MINIMUM_BUFFER_SIZE_IN_BYTES"/>.
        /// </param>
        /// <param name="isSecure">
        ///     True if the connection should be encrypted.
        /// </param>
        public Settings(
            string remoteHost,
            int remotePort,
            IPEndPoint localEndPoint = null,
            int inputBufferSize = DEFAULT_INPUT_BUFFER_SIZE_IN_BYTES,
            int outputBufferSize = DEFAULT_OUTPUT_BUFFER_SIZE_IN_BYTES,
            bool isSecure = false)
        {
            // Bounds come from IPEndPoint. Port 0 is accepted because MinPort is zero.
            if (remotePort < IPEndPoint.MinPort || remotePort > IPEndPoint.MaxPort)
            {
                throw new ArgumentOutOfRangeException("remotePort", string.Format("Port must be a value from {0} to {1}.", IPEndPoint.MinPort, IPEndPoint.MaxPort));
            }

            // Rejects any size below 64 bytes; for example 63 throws while 64 is accepted. There
            // is no upper limit.
            if (inputBufferSize < MINIMUM_BUFFER_SIZE_IN_BYTES)
            {
                throw new ArgumentOutOfRangeException("inputBufferSize", string.Format("Buffer size must be a minimum of {0} bytes.", MINIMUM_BUFFER_SIZE_IN_BYTES));
            }

            if (outputBufferSize < MINIMUM_BUFFER_SIZE_IN_BYTES)
            {
                throw new ArgumentOutOfRangeException("outputBufferSize", string.Format("Buffer size must be a minimum of {0} bytes.", MINIMUM_BUFFER_SIZE_IN_BYTES));
            }

            // Null is checked only after the numeric checks, so a bad port is reported before a
            // missing host. An empty host string is not rejected.
            RemoteHost = remoteHost ?? throw new ArgumentNullException("remoteHost");
            RemotePort = remotePort;
            // Null leaves the choice of local binding to the system.
            LocalEndPoint = localEndPoint;
            InputBufferSize = inputBufferSize;
            OutputBufferSize = outputBufferSize;
            IsSecure = isSecure;
        }
    }
}
