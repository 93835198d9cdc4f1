using System;
using NLog;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// A callback that handles a response to a request sent to a stream selector.
    /// </summary>
    public interface IFilteredRequestCallback<in TResponse> : IStream
    {
    }

    /// <summary>
    /// Default callback that simply logs messages.
    /// </summary>
    /// <typeparam name="TResponse">The expected response type.</typeparam>
    public class FilteredRequestCallbackDefault<TResponse> : DefaultStream, IFilteredRequestCallback<TResponse>
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <inheritdoc />
        virtual public void OnResponse(ISessionId sessionId, TResponse response)
        {
            // Both methods are virtual, so a subclass can override just the callback it needs and
            // keep the logging for the other.
            LOG.Debug("Response from session {0}: {1}", sessionId, response);
        }

        /// <inheritdoc />
        virtual public void OnResponseError(ISessionId sessionId, Exception exception)
        {
            // Response errors are logged at Warn, above the Debug level used for normal responses.
            LOG.Warn("Error on response from session {0}: {1}", sessionId, exception);
        }
    }
}
