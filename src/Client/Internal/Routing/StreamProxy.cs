using System;

using NLog;

using EvteNex.ClientInterface.Client;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.TimeSeries;
using EvteNex.ClientInterface.Client.Features.Topics;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Extensions;

namespace EvteNex.ClientInterface.Client.Internal.Routing
{
    /// <summary>
    /// Proxy for a stream.
    /// </summary>
    internal abstract class StreamProxy : IStreamProxy
    {
        /// <summary>
        /// Get a stream that can be subscrbed to the underlying stream.
        /// </summary>
        /// <returns>The subscribable stream.</returns>
        public abstract ISubscriberStream GetStream();

        /// <summary>
        /// The underlying stream.
        /// </summary>
        public abstract Callbacks.IStream TargetStream { get; }

        /// <summary>
        /// Indicates whether the stream is closed.
        /// </summary>
        public bool IsClosed { get; private set; } = false;

        /// <summary>
        /// Invoked when an error occurs on the wrapped stream.
        /// </summary>
        /// <param name="reason">The error.</param>
        public void OnError(ErrorReason reason)
        {
            // Marking the proxy closed before calling the stream means a second error, or a later
            // AssertNotClosed from a subclass, throws instead of notifying the stream twice.
            AssertNotClosed();
            IsClosed = true;

            // Read once so that the stream that is called and the stream named in the log are the
            // same object.
            Callbacks.IStream stream = TargetStream;
            try
            {
                // An exception from the user stream is logged and swallowed so that one failing
                // handler cannot break delivery to the others; exceptions that IsFatal reports as
                // fatal still propagate.
                stream.OnError(reason);
            }
            catch (Exception ex) when (!ex.IsFatal())
            {
                LOG.Error(ex, "Topic stream '{0}' threw exception: {1}", stream, ex.Message);
            }
        }

        /// <inheritdoc/>
        public abstract void OnSubscription(string topicPath, ITopicSpecification topicSpecification);

        /// <inheritdoc/>
        public abstract void OnUnsubscription(string topicPath, ITopicSpecification topicSpecification, TopicUnsubscribeReason reason);

        /// <inheritdoc/>
        public override int GetHashCode() => HashCode.Combine(TargetStream.GetHashCode(), this.GetType().GetHashCode());

        /// <inheritdoc/>
        public override bool Equals(Object obj)
        {
            // Reference equality short-circuits before TargetStream is evaluated.
            if (obj == this)
            {
                return true;
            }
            // Two proxies of different subclasses that wrap the same stream compare equal here,
            // even though GetHashCode mixes in the runtime type and so can give them different
            // hashes.
            return obj is StreamProxy proxy && TargetStream.Equals(proxy.TargetStream);
        }

        /// <summary>
        /// Log stream exception.
        /// </summary>
        /// <param name="ex">The exception.</param>
        protected void LogStreamException(Exception ex) =>
            LOG.Error(ex, "Topic stream '{0}' threw exception: {1}", TargetStream, ex.Message);

        /// <summary>
        /// Assert this stream is not closed.
        /// </summary>
        protected void AssertNotClosed()
        {
            // Once closed, a proxy stays closed; nothing in this class clears IsClosed.
            if (IsClosed)
            {
                throw new InvalidOperationException("Stream is already closed.");
            }
        }

        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();
    }
}
