/*
 * Implements the messaging control feature with two styles of messaging: deprecated one-way sends
 * to a session or to a session filter, and typed request/response sends to a session or a filter.
 * Each deprecated overload fills in missing options or callback adapters and then calls the
 * fullest generic overload, which checks its arguments, builds a request and hands it to a service
 * reference. That reference later calls back into lambdas, which turn the outcome into callback
 * calls. Handler registration is passed on to the registration objects given to the constructor,
 * and filtered requests are passed on to the filter response listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.Client.Exceptions;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Internal.Services;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.CommandServices.Types;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.V4StackClient.Session;
using EvteNex.DiffusionCore.Exceptions;
using Byte = System.Byte;

namespace EvteNex.ClientInterface.Client.Features.Impl
{
    /// <summary>
    /// The implementation of the control feature {@link MessagingControl}.<br />
    /// Uses the sender service to perform an asynchronous send to a topic.
    /// </summary>
    internal class MessagingControl :
        Feature, IMessagingControl
    {
        /// <summary>
        /// Set from Diffusion.DataTypes in the constructor; SendRequestAsync uses it to find the
        /// data type that serializes a TRequest value.
        /// </summary>
        private readonly IDataTypes dataTypes;

        /// <summary>
        /// Built once and shared by every overload that takes no options, so all of those sends use
        /// the builder's default settings.
        /// </summary>
        [Obsolete("INTERNAL: Will be removed in a future release.")]
        private readonly ITopicSendOptions defaultOptions = new SendOptionsBuilder().Build();
        /// <summary>
        /// A single shared instance is enough because the adapter keeps no state; the caller's
        /// callback travels as the context value instead.
        /// </summary>
        [Obsolete("INTERNAL: Will be removed in a future release.")]
        private readonly ISendToFilterContextCallback<ISendToFilterCallback> filterCallbackAdapter = new FilterContextCallbackAdapter();
        /// <summary>
        /// Used only by SendRequestToFilterAsync, which hands the whole filtered request, including
        /// its response callback, to this listener.
        /// </summary>
        private readonly FilterResponseListener filterResponseListener;
        private readonly IServiceReference filterSender;
        private readonly IMessageReceiverRegistration messageReceiverRegistration;
        private readonly RequestReceiverRegistration requestReceiverRegistration;
        private readonly IServiceReference sender;
        private readonly IServiceReference requestSender;

        public MessagingControl(ISession session, IInternalSession internalSession,
            IMessageReceiverRegistration messageReceiverRegistration, RequestReceiverRegistration requestReceiverRegistration,
            FilterResponseListener filterResponseListener)
            : base(session, internalSession)
        {
            this.messageReceiverRegistration = messageReceiverRegistration;
            this.requestReceiverRegistration = requestReceiverRegistration;
            this.filterResponseListener = filterResponseListener;
            dataTypes = Diffusion.DataTypes;

            // The three service references are obtained once here and reused for every call:
            // sender serves one-way session sends, requestSender serves typed requests, and
            // filterSender serves one-way filter sends.
            sender = internalSession.ServiceLocator.ObtainService(StandardServices.SEND_RECEIVER_SERVER);
            requestSender = internalSession.ServiceLocator.ObtainService(StandardServices.MESSAGING_RECEIVER_SERVER);
            filterSender = internalSession.ServiceLocator.ObtainService(StandardServices.FILTER_SENDER);
        }

        [Obsolete("INTERNAL: Will be removed in a future release.")]
        public ITopicSendOptionsBuilder CreateSendOptionsBuilder()
        {
            return new SendOptionsBuilder();
        }

        [Obsolete("INTERNAL: Will be removed in a future release.")]
        public void Send(ISessionId sessionId, string topicPath, IBytes message, ITopicSendOptions options,
            ISendCallback callback)
        {
            // The plain callback is passed as the context value and a ContextCallbackAdapter as
            // the callback, so the generic overload's OnComplete(context) call ends up as
            // callback.OnComplete() on the caller's object.
            Send(sessionId, topicPath, message, options, callback, new ContextCallbackAdapter());
        }

        [Obsolete("INTERNAL: Will be removed in a future release.")]
        public void Send(ISessionId sessionId, string topicPath, IBytes message, ISendCallback callback)
        {
            Send(sessionId, topicPath, message, defaultOptions, callback);
        }

        [Obsolete("INTERNAL: Will be removed in a future release.")]
        public void Send(ISessionId sessionId, string topicPath, string message, ISendCallback callback)
        {
            // The string overloads check for null before encoding, so the exception names message
            // rather than coming from the encoder; the text is then sent as UTF-8, so "hé" becomes
            // three bytes.
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            Send(sessionId, topicPath, new ContentImpl(Encoding.UTF8.GetBytes(message)), defaultOptions, callback);
        }

        [Obsolete("INTERNAL: Will be removed in a future release.")]
        public void Send<TContext>(ISessionId sessionId, string topicPath, IBytes message, ITopicSendOptions options,
            TContext context, ISendContextCallback<TContext> callback)
        {
            // All arguments are checked before any request is built, so a bad argument throws at
            // once and nothing reaches the service.
            if (sessionId == null)
                throw new ArgumentNullException(nameof(sessionId));
            if (topicPath == null)
                throw new ArgumentNullException(nameof(topicPath));
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            if (options == null)
                throw new ArgumentNullException(nameof(options));

            // A message that already is IContent is used as it is; any other IBytes has its byte
            // array wrapped in a new ContentImpl.
            var content = message as IContent ?? new ContentImpl(message.ToByteArray());


            var sendRequest = new ClientSendRequest(sessionId, topicPath, content, options);

            // The success response is ignored and only OnComplete(context) is called. On failure
            // the error is first reported to the session as a SessionError, and only then is the
            // callback told the message was discarded.
            sender.SendRequest(sendRequest, new ReferenceCallback<object>(
                (rc, response) => callback.OnComplete(context),
                (rc, error) =>
                {
                    InternalSession.OnError(new SessionError(error.ToString()));
                    callback.OnDiscard(context);
                }
                )
            );
        }

        [Obsolete("INTERNAL: Will be removed in a future release.")]
        public void Send<TContext>(ISessionId sessionId, string topicPath, IBytes message, TContext context,
            ISendContextCallback<TContext> callback)
        {
            Send(sessionId, topicPath, message, defaultOptions, context, callback);
        }

        [Obsolete("INTERNAL: Will be removed in a future release.")]
        public void Send<TContext>(ISessionId sessionId, string topicPath, string message, TContext context,
            ISendContextCallback<TContext> callback)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            Send(sessionId, topicPath, new ContentImpl(Encoding.UTF8.GetBytes(message)), defaultOptions, context,
                callback);
        }

        public async Task<TResponse> SendRequestAsync<TRequest, TResponse>(ISessionId sessionId, string path, TRequest request, CancellationToken cancellationToken)
        {
            if (sessionId == null)
                throw new ArgumentNullException(nameof(sessionId));
            if (path == null)
                throw new ArgumentNullException(nameof(path));
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            // The data type is chosen by the static type TRequest, not by the runtime type of
            // request, and its bytes are cast to IInternalBytes for the request.
            var type = dataTypes.Get<TRequest>();

            var sendRequest = new MessagingClientSendRequest(sessionId, path, type, (IInternalBytes)type.ToBytes(request));
            // ConfigureAwait(false) lets the rest of the method run without returning to the
            // caller's synchronization context.
            var response = await requestSender.SendRequestAsync<MessagingResponse>(sendRequest, cancellationToken).ConfigureAwait(false);

            // The reply is decoded with the data type sent back in the response, not the request's
            // type, and then cast to TResponse; a value that doesn't fit that type makes the cast
            // throw.
            return (TResponse)response.DataType.ReadAs(typeof(TResponse), response.Response);
        }

        public Task<TResponse> SendRequestAsync<TRequest, TResponse>(ISessionId sessionId, string path, TRequest request)
        {
            // Same as the overload above, but the request can't be cancelled.
            return SendRequestAsync<TRequest, TResponse>(sessionId, path, request, CancellationToken.None);
        }

        [Obsolete("INTERNAL: Will be removed in a future release.")]
        public void AddMessageHandler(string topicPath, IMessageHandler handler, params string[] sessionProperties)
        {
            // Null and empty paths are both rejected here. The params array becomes a list, so a
            // call with no session properties registers an empty list.
            if (string.IsNullOrEmpty(topicPath))
                throw new ArgumentException("Empty or null topic path.");
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));

            messageReceiverRegistration.RegisterMessageReceiver(topicPath, handler, sessionProperties.ToList());
        }

        public Task<IRegistration> AddRequestHandlerAsync<TRequest, TResponse>(string path, IRequestHandler<TRequest, TResponse> handler, CancellationToken cancellationToken, params string[] sessionProperties)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));

            // Only a null path is rejected, so an empty path is passed through. The registration
            // result exposes a Task that completes with the IRegistration once registration
            // finishes.
            return requestReceiverRegistration.RegisterRequestReceiver(path, handler, sessionProperties.ToList(), cancellationToken).Task;
        }

        public Task<IRegistration> AddRequestHandlerAsync<TRequest, TResponse>(string path, IRequestHandler<TRequest, TResponse> handler, params string[] sessionProperties)
        {
            return AddRequestHandlerAsync(path, handler, CancellationToken.None, sessionProperties);
        }

        [Obsolete("INTERNAL: Will be removed in a future release.")]
        public void SendToFilter(string filter, string topicPath, IBytes message, ITopicSendOptions options,
            ISendToFilterCallback callback)
        {
            // Works like the session Send: the plain callback becomes the context value and the
            // shared adapter forwards each outcome back to it.
            SendToFilter(filter, topicPath, message, options, callback, filterCallbackAdapter);
        }

        [Obsolete("INTERNAL: Will be removed in a future release.")]
        public void SendToFilter(string filter, string topicPath, IBytes message, ISendToFilterCallback callback)
        {
            SendToFilter(filter, topicPath, message, defaultOptions, callback);
        }

        [Obsolete("INTERNAL: Will be removed in a future release.")]
        public void SendToFilter(string filter, string topicPath, string message, ISendToFilterCallback callback)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            SendToFilter(filter, topicPath, new ContentImpl(Encoding.UTF8.GetBytes(message)), defaultOptions, callback);
        }

        [Obsolete("INTERNAL: Will be removed in a future release.")]
        public void SendToFilter<TContext>(string filter, string topicPath, IBytes message, ITopicSendOptions options, TContext context,
            ISendToFilterContextCallback<TContext> callback)
        {
            if (filter == null)
                throw new ArgumentNullException(nameof(filter));
            if (topicPath == null)
                throw new ArgumentNullException(nameof(topicPath));
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            if (options == null)
                throw new ArgumentNullException(nameof(options));

            // Same content rule as the session send: an existing IContent is reused, and other
            // bytes are copied into a ContentImpl.
            var content = message as IContent ?? new ContentImpl(message.ToByteArray());

            var filterSendRequest = new ClientFilterSendRequest(filter, topicPath, content, options);

            // The reply tells apart two results. A filter the server rejects comes back as errors
            // and calls OnRejected. Otherwise OnComplete gets the number of sessions sent to, so a
            // filter matching three sessions reports 3. A failed request calls OnError with an
            // ErrorReason built from the exception, and unlike Send it doesn't report to the
            // session.
            filterSender.SendRequest(filterSendRequest, new ReferenceCallback<ClientFilterSendResult>(
                (rc, response) =>
                {
                    if (response.HasErrors)
                    {
                        callback.OnRejected(context, response.Errors);
                    }
                    else
                    {
                        callback.OnComplete(context, response.NumberSent);
                    }
                }, (rc, error) => callback.OnError(context, error.ExceptionToErrorReason())));

        }

        [Obsolete("INTERNAL: Will be removed in a future release.")]
        public void SendToFilter<TContext>(string filter, string topicPath, IBytes message, TContext context,
            ISendToFilterContextCallback<TContext> callback)
        {
            SendToFilter(filter, topicPath, message, defaultOptions, context, callback);
        }

        [Obsolete("INTERNAL: Will be removed in a future release.")]
        public void SendToFilter<TContext>(string filter, string topicPath, string message, TContext context,
            ISendToFilterContextCallback<TContext> callback)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            SendToFilter(filter, topicPath, new ContentImpl(Encoding.UTF8.GetBytes(message)), defaultOptions, context,
                callback);
        }

        /// <summary>
        /// INTERNAL: Will be removed in a future release.
        /// </summary>
        [Obsolete("INTERNAL: Will be removed in a future release.")]
        private class FilterContextCallbackAdapter : ISendToFilterContextCallback<ISendToFilterCallback>
        {
            /// <summary>
            /// Each method forwards to the context object, which is the caller's
            /// ISendToFilterCallback, and drops the context parameter from the call.
            /// </summary>
            public void OnError(ISendToFilterCallback context, ErrorReason errorReason)
            {
                context.OnError(errorReason);
            }

            public void OnComplete(ISendToFilterCallback context, int numberSent)
            {
                context.OnComplete(numberSent);
            }

            public void OnRejected(ISendToFilterCallback context, ICollection<IErrorReport> errors)
            {
                context.OnRejected(errors);
            }
        }

        [Obsolete("INTERNAL: Will be removed in a future release.")]
        private class ContextCallbackAdapter : ISendContextCallback<ISendCallback>
        {
            /// <summary>
            /// Stateless like the filter adapter; a new one is made for each Send call, and each
            /// method forwards to the ISendCallback passed as context.
            /// </summary>
            public void OnDiscard(ISendCallback context)
            {
                context.OnDiscard();
            }

            public void OnComplete(ISendCallback context)
            {
                context.OnComplete();
            }
        }

        /// <summary>
        /// Per-session responses reach the callback through the filter response listener. This
        /// method only awaits the send result: if the filter has errors it throws
        /// InvalidFilterException with those errors, and otherwise it returns how many sessions the
        /// request was sent to.
        /// </summary>
        public async Task<int> SendRequestToFilterAsync<TRequest, TResponse>(string filter, string path, TRequest request, IFilteredRequestCallback<TResponse> callback, CancellationToken cancellationToken)
        {
            if (filter == null)
                throw new ArgumentNullException(nameof(filter));
            if (path == null)
                throw new ArgumentNullException(nameof(path));
            if (request == null)
                throw new ArgumentNullException(nameof(request));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            var filterSendResult = await filterResponseListener.SendFilterRequestAsync(filter, path, request, callback, cancellationToken).ConfigureAwait(false);
            if (filterSendResult.HasErrors)
                throw new InvalidFilterException("Invalid filter", filterSendResult.Errors);
            return filterSendResult.NumberSent;
        }

        public Task<int> SendRequestToFilterAsync<TRequest, TResponse>(string filter, string path, TRequest request, IFilteredRequestCallback<TResponse> callback)
        {
            // Same as the overload above, but the send can't be cancelled.
            return SendRequestToFilterAsync(filter, path, request, callback, CancellationToken.None);
        }
    }
}
