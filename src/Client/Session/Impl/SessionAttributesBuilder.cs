/*
 * Gathers session connection settings through chainable, validated setters and turns them into a
 * fixed settings object. An instance starts either from the library defaults or as a copy of an
 * existing ISessionAttributes, which lets a caller change only a few values. Each setter checks
 * its argument, stores it, and returns the same builder so calls can be chained. Build then copies
 * every current value into a new SessionAttributesImpl, so later setter calls on the builder do
 * not change objects it has already built.
 */
using System;
using System.Net;
using EvteNex.ClientInterface.Client.Session.Proxy;
using EvteNex.ClientInterface.Client.Session.Reconnection;
using NLog;

namespace EvteNex.ClientInterface.Client.Session.Impl
{
	internal class SessionAttributesBuilder: ISessionAttributes
	{
		/// <summary>
		/// Always null here; the address is supplied only when Build(serverUrl) creates the
		/// snapshot.
		/// </summary>
		public string ServerUrl { get { return null; } }

		public int ConnectionTimeout { get; protected internal set; }

		public int InputBufferSize { get; protected internal set; }

		public int OutputBufferSize { get; protected internal set; }

		public int MaximumQueueSize { get; protected internal set; }

		public int WriteTimeout { get; protected internal set; }
		public SocketAddress LocalSocketAddress { get; protected internal set; }

		public int RecoveryBufferSize { get; protected internal set; }

		public int MaximumMessageSize { get; protected internal set; }

		public string HttpProxyHost { get; protected internal set; }

		public int HttpProxyPort { get; protected internal set; }

		public IHttpProxyAuthentication HttpProxyAuth  { get; protected internal set; }

		public int ReconnectionTimeout { get; protected internal set; }

		public IReconnectionStrategy ReconnectionStrategy { get; protected internal set; }

		private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Upper limit in milliseconds for the connection and write timeouts; 3600000 ms is one
		/// hour, as the warnings say.
		/// </summary>
		private readonly int MAXIMUM_TIMEOUT = 3600000;

		/// <summary>
		/// The proxy host, port and authentication are not set by the defaults, so they remain null
		/// or 0 until copied from other attributes.
		/// </summary>
		public SessionAttributesBuilder()
		{
			SetDefaultValues();
		}

		public SessionAttributesBuilder(ISessionAttributes originalAttributes)
		{
			SetAttributes(originalAttributes);
		}

		/// <summary>
		/// Values below 1 throw; values above the limit are clamped instead of rejected, so 5000000
		/// becomes 3600000 and a warning is logged.
		/// </summary>
		public SessionAttributesBuilder SetConnectionTimeout(int timeout)
		{
			if (timeout < 1)
			{
				throw new ArgumentException("Invalid timeout.");
			}
			if (timeout > MAXIMUM_TIMEOUT)
			{
				this.ConnectionTimeout = MAXIMUM_TIMEOUT;
				LOG.Warn("The Connection Timeout has been set the the maximum value of 1 hour.");
			}
			else
			{
				this.ConnectionTimeout = timeout;
			}
			return this;
		}

		/// <summary>
		/// Input and output buffers share the lower bound used for the maximum message size.
		/// </summary>
		public SessionAttributesBuilder SetInputBufferSize(int size)
		{
			if (size < SessionAttributes.MAXIMUM_MESSAGE_SIZE_MIN)
			{
				throw new ArgumentException("Invalid input buffer size.");
			}
			InputBufferSize = size;
			return this;
		}

		public SessionAttributesBuilder SetOutputBufferSize(int size)
		{
			if (size < SessionAttributes.MAXIMUM_MESSAGE_SIZE_MIN)
			{
				throw new ArgumentException("Invalid output buffer size.");
			}
			OutputBufferSize = size;
			return this;
		}

		/// <summary>
		/// Zero is accepted, and only negative sizes throw.
		/// </summary>
		public SessionAttributesBuilder SetRecoveryBufferSize(int size)
		{
			if (size < 0)
			{
				throw new ArgumentOutOfRangeException("size", 
					string.Format("The recovery buffer size must be positive " + "[{0}].", 
						size));
			}
			this.RecoveryBufferSize = size;
			return this;
		}

		/// <summary>
		/// At least one queued entry is required, so 0 throws.
		/// </summary>
		public SessionAttributesBuilder SetMaximumQueueSize(int size)
		{
			if (size < 1)
			{
				throw new ArgumentOutOfRangeException("size", 
					string.Format("The maximum queue size must be positive " + 
						"[{0}]", 
						size));
			}
			this.MaximumQueueSize = size;
			return this;
		}

		public SessionAttributesBuilder SetLocalSocketAddress(SocketAddress address)
		{
			if (address == null)
			{
				throw new ArgumentNullException("address");
			}
			this.LocalSocketAddress = address;
			return this;
		}

		/// <summary>
		/// Follows the same rule as SetConnectionTimeout: below 1 throws, above one hour is clamped
		/// with a warning.
		/// </summary>
		public SessionAttributesBuilder SetWriteTimeout(int timeout)
		{
			if (timeout < 1)
			{
				throw new ArgumentException("Invalid timeout.");
			}
			if (timeout > MAXIMUM_TIMEOUT)
			{
				LOG.Warn("The Write Timeout has been set the the maximum value of 1 hour.");
				WriteTimeout = MAXIMUM_TIMEOUT;
			}
			else
			{
				WriteTimeout = timeout;
			}
			return this;
		}

		public SessionAttributesBuilder SetMaximumMessageSize(int size)
		{
			if (size < SessionAttributes.MAXIMUM_MESSAGE_SIZE_MIN)
			{
				throw new ArgumentException("Invalid maximum message size.");
			}
			MaximumMessageSize = size;
			return this;
		}

		public SessionAttributesBuilder SetReconnectionStrategy(
            IReconnectionStrategy reconnectionStrategy)
		{
			if (reconnectionStrategy == null)
			{
				throw new ArgumentNullException("reconnectionStrategy");
			}
			ReconnectionStrategy = reconnectionStrategy;
			return this;
		}

		public SessionAttributesBuilder SetReconnectionTimeout(int millisecondsTimeout)
		{
			ReconnectionTimeout = millisecondsTimeout;
			return this;
		}

		public ISessionAttributes Build()
		{
			// Passes a non-null string, so the null check in the overload below always succeeds.
			return Build(string.Empty);
		}

		public ISessionAttributes Build(string serverUrl)
		{
			if (serverUrl == null)
			{
				throw new ArgumentNullException("serverUrl");
			}
			// The builder is passed as the source of all values; the snapshot copies them at this
			// moment.
			return new SessionAttributesImpl(serverUrl, this);
		}

		private void SetDefaultValues()
		{
			ConnectionTimeout = SessionAttributes.DEFAULT_CONNECTION_TIMEOUT;
			WriteTimeout = SessionAttributes.DEFAULT_WRITE_TIMEOUT;
			InputBufferSize = SessionAttributes.DEFAULT_INPUT_BUFFER_SIZE;
			OutputBufferSize = SessionAttributes.DEFAULT_OUTPUT_BUFFER_SIZE;
			MaximumMessageSize = SessionAttributes.DEFAULT_MAXIMUM_MESSAGE_SIZE;
			RecoveryBufferSize = SessionAttributes.DEFAULT_RECOVERY_BUFFER_SIZE;
			MaximumQueueSize = SessionAttributes.DEFAULT_MAXIMUM_QUEUE_SIZE;
			LocalSocketAddress = null;
			ReconnectionTimeout = SessionAttributes.DEFAULT_RECONNECTION_TIMEOUT;
			ReconnectionStrategy = null;
		}

		/// <summary>
		/// Unlike SetDefaultValues, this also copies the HTTP proxy settings, and it runs no setter
		/// checks because values are assigned directly.
		/// </summary>
		private void SetAttributes(ISessionAttributes attributes)
		{
			ConnectionTimeout = attributes.ConnectionTimeout;
			WriteTimeout = attributes.WriteTimeout;
			InputBufferSize = attributes.InputBufferSize;
			OutputBufferSize = attributes.OutputBufferSize;
			MaximumMessageSize = attributes.MaximumMessageSize;
			RecoveryBufferSize = attributes.RecoveryBufferSize;
			MaximumQueueSize = attributes.MaximumQueueSize;
			LocalSocketAddress = attributes.LocalSocketAddress;
			HttpProxyAuth = attributes.HttpProxyAuth;
			HttpProxyHost = attributes.HttpProxyHost;
			HttpProxyPort = attributes.HttpProxyPort;
			ReconnectionTimeout = attributes.ReconnectionTimeout;
			ReconnectionStrategy = attributes.ReconnectionStrategy;
		}
	}
}
