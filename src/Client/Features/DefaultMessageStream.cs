using System;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.Client.Types;
using NLog;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// This class provides a concrete default implementation of the <see cref="IMessageStream"/>.
    /// This class is intended to be sub-classed by applications that wish to take the default
    /// implementation of <see cref="IMessageStream"/> and override those methods that are desired.
    /// </summary>
    [Obsolete("One-way messaging is deprecated in favor of request-response messaging. This class will be removed in a future release.")]
    public class DefaultMessageStream : DefaultStream, IMessageStream
    {
        // ReSharper disable once InconsistentNaming
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The default handler only logs at Debug. Unless a subclass overrides this, a received
        /// message has no other effect, and with Debug logging off it leaves no trace.
        /// </summary>
        public virtual void OnMessageReceived(string topicPath, IContent content, IReceiveContext context)
        {
            LOG.Debug("topicPath: {0}; content: {1}; context: {2}", topicPath, content, context);
        }
    }
}
