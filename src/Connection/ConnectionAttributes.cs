/*
 * Holds the settings used to open a client connection: destination URI, buffer sizes, timeouts,
 * message and queue limits, and an optional local endpoint, certificate validation callback and
 * HTTP proxy. The parameterless constructor fills every setting with the defaults declared below.
 * Each Set method returns a new instance copied from the current one with one value replaced, so
 * calls chain, as in new ConnectionAttributes().SetDestination(uri).SetWriteTimeout(500), and
 * earlier instances stay unchanged. No setter checks its argument, so zero, negative or null
 * values are kept as given.
 */
using System;
using System.Net;
using System.Net.Security;

namespace EvteNex.ClientInterface.Connection
{
    sealed class ConnectionAttributes
    {
        public const string DEFAULT_DESTINATION_STRING = "ws://localhost:8080";

        /// <summary>
        /// Both buffer defaults are 1048576 bytes, which is 1024 × 1024.
        /// </summary>
        public const int DEFAULT_OUTPUT_BUFFER_SIZE_IN_BYTES = 1048576; // 1MB
        public const int DEFAULT_INPUT_BUFFER_SIZE_IN_BYTES = 1048576; // 1MB
        public const int DEFAULT_CONNECTION_TIMEOUT_IN_MILLISECONDS = 5000;
        public const int DEFAULT_RECONNECTION_TIMEOUT_IN_MILLISECONDS = 60000;
        /// <summary>
        /// This is int.MaxValue, the largest value an int setting can hold.
        /// </summary>
        public const int DEFAULT_MAXIMUM_MESSAGE_SIZE_IN_BYTES = 2147483647; // 2 GB
        public const int DEFAULT_MAXIMUM_QUEUE_SIZE_IN_MESSAGES = 1000;
        public const int DEFAULT_WRITE_TIMEOUT_IN_MILLISECONDS = 2000;

        // Destination
        public Uri Destination { get; private set; }

        // I/O Attributes
        public int OutputBufferSize { get; private set; }
        public int InputBufferSize { get; private set; }

        // Socket Attributes
        public int ConnectionTimeout { get; private set; }
        public int ReconnectionTimeout { get; private set; }
        public int MaximumMessageSize { get; private set; }
        public int MaximumQueueSize { get; private set; }
        public int WriteTimeout { get; private set; }
        public IPEndPoint LocalEndPoint { get; private set; }
        public RemoteCertificateValidationCallback CertificateValidationCallback { get; private set; }

        public HttpProxyAttributes HttpProxy { get; private set; }

        /// <summary>
        /// The local endpoint, certificate callback and proxy start as null, and only the Set
        /// methods give them a value.
        /// </summary>
        public ConnectionAttributes()
        {
            Destination = new Uri(DEFAULT_DESTINATION_STRING);
            OutputBufferSize = DEFAULT_OUTPUT_BUFFER_SIZE_IN_BYTES;
            InputBufferSize = DEFAULT_INPUT_BUFFER_SIZE_IN_BYTES;
            ConnectionTimeout = DEFAULT_CONNECTION_TIMEOUT_IN_MILLISECONDS;
            ReconnectionTimeout = DEFAULT_RECONNECTION_TIMEOUT_IN_MILLISECONDS;
            MaximumMessageSize = DEFAULT_MAXIMUM_MESSAGE_SIZE_IN_BYTES;
            MaximumQueueSize = DEFAULT_MAXIMUM_QUEUE_SIZE_IN_MESSAGES;
            WriteTimeout = DEFAULT_WRITE_TIMEOUT_IN_MILLISECONDS;
            LocalEndPoint = null;
            CertificateValidationCallback = null;
            HttpProxy = null;
        }

        /// <summary>
        /// Every setting is copied, but the Uri, endpoint, callback and proxy are reference types,
        /// so the copy points at the same objects rather than at duplicates.
        /// </summary>
        private ConnectionAttributes(ConnectionAttributes other)
        {
            Destination = other.Destination;
            OutputBufferSize = other.OutputBufferSize;
            InputBufferSize = other.InputBufferSize;
            ConnectionTimeout = other.ConnectionTimeout;
            ReconnectionTimeout = other.ReconnectionTimeout;
            MaximumMessageSize = other.MaximumMessageSize;
            MaximumQueueSize = other.MaximumQueueSize;
            WriteTimeout = other.WriteTimeout;
            LocalEndPoint = other.LocalEndPoint;
            CertificateValidationCallback = other.CertificateValidationCallback;
            HttpProxy = other.HttpProxy;
        }

        /// <summary>
        /// Like every Set method below, this builds a copy through the private constructor and then
        /// overrides one property in the object initializer, which the private setter allows inside
        /// this class; the receiver itself is not modified.
        /// </summary>
        public ConnectionAttributes SetDestination(Uri destination)
        {
            return new ConnectionAttributes(this) { Destination = destination };
        }

        public ConnectionAttributes SetOutputBufferSize(int sizeInBytes)
        {
            return new ConnectionAttributes(this) { OutputBufferSize = sizeInBytes };
        }

        public ConnectionAttributes SetInputBufferSize(int sizeInBytes)
        {
            return new ConnectionAttributes(this) { InputBufferSize = sizeInBytes };
        }

        public ConnectionAttributes SetConnectionTimeout(int timeoutInMilliseconds)
        {
            return new ConnectionAttributes(this) { ConnectionTimeout = timeoutInMilliseconds };
        }

        public ConnectionAttributes SetReconnectionTimeout(int timeoutInMilliseconds)
        {
            return new ConnectionAttributes(this) { ReconnectionTimeout = timeoutInMilliseconds };
        }

        public ConnectionAttributes SetMaximumMessageSize(int sizeInBytes)
        {
            return new ConnectionAttributes(this) { MaximumMessageSize = sizeInBytes };
        }

        public ConnectionAttributes SetMaximumQueueSize(int sizeInMessages)
        {
            return new ConnectionAttributes(this) { MaximumQueueSize = sizeInMessages };
        }

        public ConnectionAttributes SetWriteTimeout(int timeoutInMilliseconds)
        {
            return new ConnectionAttributes(this) { WriteTimeout = timeoutInMilliseconds };
        }

        public ConnectionAttributes SetLocalEndPoint(IPEndPoint endPoint)
        {
            return new ConnectionAttributes(this) { LocalEndPoint = endPoint };
        }

        public ConnectionAttributes SetCertificateValidationCallback(RemoteCertificateValidationCallback callback)
        {
            return new ConnectionAttributes(this) { CertificateValidationCallback = callback };
        }

        /// <summary>
        /// Passing null gives back a copy with no proxy set.
        /// </summary>
        public ConnectionAttributes SetHttpProxy(HttpProxyAttributes proxyAttributes)
        {
            return new ConnectionAttributes(this) { HttpProxy = proxyAttributes };
        }
    }
}
