/*
 * Default callback for filtered requests that only logs what each session returns: responses at
 * debug level and errors at warning level. Both methods are virtual, so subclasses can override
 * either one.
 */
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Session;
using System;
namespace EvteNex.ClientInterface.Client.Features
{
	/// <summary>
	/// Implementation of <see cref="IFilteredRequestCallback{TResponse}"/>.
	/// </summary>
	/// <typeparam name="TResponse">The response value type.</typeparam>
	/// <exclude />
	public class FilteredRequestCallbackDefault<TResponse> : DefaultStream, IFilteredRequestCallback<TResponse>
	{
		/// <summary>
		/// My logger
		/// </summary>
		private static readonly NLog.ILogger LOG = NLog.LogManager.GetCurrentClassLogger();

		/// <inheritdoc />
		public virtual void OnResponse(ISessionId sessionId, TResponse response)
		{
			// Only logs the response, so a response with no overriding subclass is simply dropped.
			LOG.Debug("Response from session {0}: {1}", sessionId, response);
		}

		/// <inheritdoc />
		public virtual void OnResponseError(ISessionId sessionId, Exception exception)
		{
			// The exception is passed as a format argument, so its text goes into the message.
			LOG.Warn("Error on response from session {0}: {1}", sessionId, exception);
		}
	}
}
