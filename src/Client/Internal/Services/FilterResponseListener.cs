namespace EvteNex.ClientInterface.Client.Internal.Services
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using EvteNex.ClientInterface.Conversation;
    using EvteNex.ClientInterface.Extensions;
    using EvteNex.ClientInterface.Client.Features;
    using EvteNex.ClientInterface.Client.Features.Control.Topics;
    using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
    using EvteNex.ClientInterface.Data;
    using EvteNex.ClientInterface.Services;
    using EvteNex.ClientInterface.Services.Definition;
    using EvteNex.ClientInterface.V4StackClient.Session;
    using NLog;

    /// <summary>
    /// Manages receiving remote filter responses for a client.
    /// </summary>
    internal sealed class FilterResponseListener : AbstractRegistration
    {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        private readonly IInternalSession session;
        private readonly IDataTypes dataTypes;

        /// <summary>
        /// Processes responses from a remote filter for each response received.
        /// </summary>
        private sealed class FilterResponseHandler<TResponse> : IResponseHandler
        {
            /// <summary>
            /// Represents the state before a response that indicates the expected number of responses has been
            /// received.
            /// </summary>
            private const int NO_EXPECTED_RESPONSE = -1;

            private readonly IFilteredRequestCallback<TResponse> callback;

            /// <summary>
            /// The current number of responses received for the filter request that initiated this instance.
            /// </summary>
            private int currentResponseCount;

            /// <summary>
            /// Represents the expected number of responses to be received for the filter request that initiated this
            /// instance. Before the filter request has been handled by the server, this is set to
            /// <see cref="NO_EXPECTED_RESPONSE"/>.
            /// </summary>
            private int expectedResponseCount = NO_EXPECTED_RESPONSE;

            public FilterResponseHandler(IFilteredRequestCallback<TResponse> callback)
            {
                this.callback = callback;
            }

            #region IResponseHandler Members

            public void OnDiscard(ConversationId id, Exception reason)
            {
            }

            public void OnOpen(ConversationId id)
            {
            }

            public ResponseResult OnResponse(ConversationId id, object responseObj)
            {
                // A null response means the send failed (see the catch in SendFilterRequestAsync),
                // so the conversation ends.
                if (responseObj == null)
                {
                    return ResponseResult.Done;
                }

                var filterResponse = responseObj as FilterResponse;
                if (filterResponse != null)
                {
                    // The count includes error responses and replies that fail to decode, so every
                    // reply from a session counts toward completion.
                    currentResponseCount++;
                    return OnFilterResponse(filterResponse);
                }

                // Any response that is neither null nor a FilterResponse is expected to be the
                // send result; other types throw here.
                return OnMessagingClientFilterSendResultResponse((MessagingClientFilterSendResult) responseObj);
            }

            #endregion

            #region Helper methods

            private ResponseResult OnFilterResponse(FilterResponse response)
            {
                var sessionId = response.SessionId;

                if (response.IsError)
                {
                    var errorReason = response.ErrorReason;
                    callback.OnResponseError(sessionId,
                        ErrorReasonException.ToApiException(errorReason));
                }
                else
                {
                    var responseDataType = response.Response.DataType;

                    TResponse re;
                    try
                    {
                        re = (TResponse) responseDataType.ReadAs(typeof (TResponse), response.Response.Response);
                    }
                    catch (Exception e) when (!e.IsFatal())
                    {
                        callback.OnResponseError(sessionId, e);
                        // A decode failure is reported to the callback as an error for that
                        // session, and the reply still counts.
                        return IsDone();
                    }

                    try
                    {
                        callback.OnResponse(sessionId, re);
                    }
                    catch (Exception e) when (!e.IsFatal())
                    {
                        // An exception from the user callback is logged and does not end the
                        // conversation.
                        LOG.Error(e, "Filter callback '{0}' threw an exception.", callback);
                    }
                }
                return IsDone();
            }

            private ResponseResult OnMessagingClientFilterSendResultResponse(MessagingClientFilterSendResult response)
            {
                if (response.HasErrors)
                {
                    // A send result that carries errors ends the conversation, and any filter
                    // responses that arrive later are not delivered.
                    return ResponseResult.Done;
                }
                // Session replies can arrive before the send result, so completion is checked
                // again here against the count received so far.
                expectedResponseCount = response.NumberSent;
                return IsDone();
            }

            private ResponseResult IsDone()
            {
                // The conversation completes once the expected count is known and has been
                // reached; a count of 0 ends it at once. For example, with NumberSent 3 it is done
                // after the third reply.
                return (currentResponseCount >= expectedResponseCount && expectedResponseCount != NO_EXPECTED_RESPONSE) ||
                       (expectedResponseCount == 0)
                    ? ResponseResult.Done
                    : ResponseResult.Active;
            }

            #endregion
        }

        /// <summary>
        /// Bridges the result of a the send message filter to its sending callback.
        /// </summary>
        private sealed class FilterResponseResultReceiver : IService
        {
            public void OnRequest(IInternalSession session, object responseObj, IServiceCallback callback)
            {
                var result = (FilterResponse) responseObj;
                // The conversation id carried by the response routes it to the
                // FilterResponseHandler created for that request.
                session.Conversations.Respond(result.ConversationId, result);
            }
        }

        /// <summary>
        /// Register a filter result listener on the supplied service requester registry.
        /// </summary>
        public FilterResponseListener(IInternalSession session, IDataTypes dataTypes,
                                      IServiceRegistry services)
            : base(session)
        {

            if (services == null)
            {
                throw new ArgumentNullException(nameof(services));
            }

            this.session = session ?? throw new ArgumentNullException(nameof(session));
            this.dataTypes = dataTypes ?? throw new ArgumentNullException(nameof(dataTypes));
            // The receiver is registered in the constructor so that filter responses can be routed
            // from the moment the listener exists.
            services.Add(StandardServices.FILTER_RESPONSE, new FilterResponseResultReceiver());
        }

        /// <summary>
        /// Sends a message filter asynchronously and installs a callback which will receive the result of the
        ///  filter sent by the server.
        /// </summary>
        /// <remarks>
        /// <para>The callback must be non-null as otherwise there is no way to receive the result of
        /// a response to the filter</para>
        /// </remarks>
        /// <param name="filter"></param>
        /// <param name="path">The topic path.</param>
        /// <param name="request">the typed request message.</param>
        /// <param name="callback"></param>
        /// <param name="cancellationToken"></param>
        public async Task<MessagingClientFilterSendResult> SendFilterRequestAsync<TRequest, TResponse>(
            string filter, string path, TRequest request,
            IFilteredRequestCallback<TResponse> callback, CancellationToken cancellationToken)
        {
            if (filter == null)
            {
                throw new ArgumentNullException(nameof(filter));
            }
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            var dataType = dataTypes.Get<TRequest>();

            var conversationSet = session.Conversations;
            var messagingClientFilterSender =
                session.ServiceLocator.ObtainService(
                    StandardServices.MESSAGING_FILTER_SENDER);
            // The conversation is opened before sending, because its id goes into the request and
            // replies may arrive before the send result.
            var conversationId =
                conversationSet.NewConversation(new FilterResponseHandler<TResponse>(callback));

            try
            {
                /* Get the request as bytes. */
                var filterRequestAsBytes = dataType.ToBytes(request);

                /* Convert to Diffusion formatted bytes if they are not. */
                if (!(filterRequestAsBytes is IInternalBytes filterRequestBytes))
                {
                    // Bytes that are not already IInternalBytes are copied into Data.Bytes so the
                    // request can carry them.
                    var filterRequestBytesAsArray = filterRequestAsBytes.ToByteArray();

                    filterRequestBytes =
                        new Data.Bytes(filterRequestBytesAsArray, 0, filterRequestBytesAsArray.Length);
                }

                var messagingClientFilterSendRequest = new MessagingClientFilterSendRequest(
                    conversationId, filter, path, dataType,
                    filterRequestBytes);

                var result = await messagingClientFilterSender
                                  .SendRequestAsync<MessagingClientFilterSendResult>(messagingClientFilterSendRequest,
                                                                           cancellationToken)
                                  .ConfigureAwait(continueOnCapturedContext: false);

                // RespondIfPresent is used because the conversation may already have ended.
                conversationSet.RespondIfPresent(conversationId, result);

                return result;
            }
            catch (Exception e) when (!e.IsFatal())
            {
                // Responding with null closes the conversation on failure or cancellation before
                // the exception is rethrown.
                conversationSet.RespondIfPresent(conversationId, (MessagingClientFilterSendResult) null);
                throw;
            }
        }
    }
}
