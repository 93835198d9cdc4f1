/*
 * Lets this session subscribe or unsubscribe other sessions to topics, either one session at a
 * time or every session that matches a filter. It can also register routing subscription handlers.
 * Overloads that take a string parse it into a selector and call the selector overload through the
 * interface. Overloads without a context pass the caller's plain callback in as the context,
 * together with an adapter that forwards to it. Only the context overloads build a request and
 * send it through one of four service references looked up once at construction. The outcome comes
 * back only through the callback lambdas, never as a return value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Internal.Services;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Subscription;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.TopicSelectors;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// This implementation of <see cref="ISubscriptionControl"/> provides registration and unRegistration of subscription requests.
    /// </summary>
    class SubscriptionControl : Feature, ISubscriptionControl
    {
        /// <summary>
        /// Turns topic expressions into selectors, and any selector into the internal form that
        /// requests carry.
        /// </summary>
        private readonly ITopicSelectorParser _topicSelectorParser;
        /// <summary>
        /// Routing handlers are handed straight to this object; this class keeps no handler state
        /// of its own.
        /// </summary>
        private readonly IRoutingSubscriptionHandlerRegistration _handlerRegistration;
        /// <summary>
        /// Per-session subscribe requests go through this service; the three references below serve
        /// unsubscribe, filter subscribe and filter unsubscribe in the same way.
        /// </summary>
        private readonly IServiceReference _subscriber;
        private readonly IServiceReference _unsubscriber;
        private readonly IServiceReference _filterSubscriber;
        private readonly IServiceReference _filterUnsubscriber;

        /// <summary>
        /// Create an instance.
        /// </summary>
        public SubscriptionControl(
            ISession session,
            IInternalSession internalSession,
            ITopicSelectorParser topicSelectorParser,
            IRoutingSubscriptionHandlerRegistration handlerRegistration) : base(session, internalSession)
        {
            _topicSelectorParser = topicSelectorParser;
            _handlerRegistration = handlerRegistration;
            // All four services come from the internal session's locator during construction. The
            // same references are reused for every later request rather than looked up per call.
            var services = internalSession.ServiceLocator;
            _subscriber = services.ObtainService(StandardServices.SUBSCRIBE_CONTROL);
            _unsubscriber = services.ObtainService(StandardServices.UNSUBSCRIBE_CONTROL);
            _filterSubscriber = services.ObtainService(StandardServices.FILTER_SUBSCRIBE);
            _filterUnsubscriber = services.ObtainService(StandardServices.FILTER_UNSUBSCRIBE);
        }

        #region ISubscriptionControl

        /// <summary>
        /// <see cref="ISubscriptionControl.AddRoutingSubscriptionHandler(string, IRoutingSubscriptionRequestHandler)"/>
        /// </summary>
        public void AddRoutingSubscriptionHandler(string topicPath, IRoutingSubscriptionRequestHandler handler)
        {
            // A null or empty path throws before the handler is checked, so a bad call registers
            // nothing.
            if (string.IsNullOrEmpty(topicPath))
            {
                throw new ArgumentException("Null routing subscription handler.");
            }
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(handler));
            }
            _handlerRegistration.RegisterRoutingSubscriptionHandler(topicPath, handler);
        }

        /// <summary>
        /// <see cref="ISubscriptionControl.Subscribe(ISessionId, string, ISubscriptionCallback)"/>
        /// </summary>
        public void Subscribe(ISessionId client, string topics, ISubscriptionCallback callback)
        {
            // Only a non-empty expression is parsed. The parsed selector then takes the same path
            // as a caller-supplied selector.
            if (string.IsNullOrEmpty(topics))
            {
                throw new ArgumentException("Null topics expression.");
            }

            ((ISubscriptionControl)this).Subscribe(client, _topicSelectorParser.Parse(topics), callback);
        }

        /// <summary>
        /// <see cref="ISubscriptionControl.Subscribe(ISessionId, ITopicSelector, ISubscriptionCallback)"/>
        /// </summary>
        public void Subscribe(ISessionId client, ITopicSelector topics, ISubscriptionCallback callback)
        {
            // Once the null check passes, the plain callback becomes the context of the generic
            // overload. The adapter becomes that overload's callback, so completion and discard
            // reach the plain callback through the adapter's forwarding.
            if (callback == null)
            {
                throw new ArgumentNullException("Null callback.");
            }

            ((ISubscriptionControl)this).Subscribe(client, topics, callback, new SubscriptionContextCallbackAdapter());
        }

        /// <summary>
        /// <see cref="ISubscriptionControl.Subscribe{TC}(ISessionId, string, TC, ISubscriptionContextCallback{TC})"/>
        /// </summary>
        public void Subscribe<TC>(ISessionId client, string topics, TC context, ISubscriptionContextCallback<TC> callback)
        {
            // The context is passed on untouched, so it can be any value, including null.
            if (string.IsNullOrEmpty(topics))
            {
                throw new ArgumentException("Null topics expression.");
            }

            ((ISubscriptionControl)this).Subscribe(client, _topicSelectorParser.Parse(topics), context, callback);
        }

        /// <summary>
        /// <see cref="ISubscriptionControl.Subscribe{TC}(ISessionId, ITopicSelector, TC, ISubscriptionContextCallback{TC})"/>
        /// </summary>
        public void Subscribe<TC>(ISessionId client, ITopicSelector topics, TC context, ISubscriptionContextCallback<TC> callback)
        {
            // Only the callback is checked here; the client and selector are checked later, in
            // DispatchSubscriptionRequest, before anything is sent.
            if (callback == null)
            {
                throw new ArgumentNullException("Null subscription callback.");
            }

            // The request needs the internal selector form. The success lambda still reports the
            // caller's original selector expression, not the internal one.
            IInternalTopicSelector selector = _topicSelectorParser.AsInternalSelector(topics);
            // The success lambda ignores the response body and reports the client together with
            // the selector's expression. The failure lambda handles errors raised after sending.
            DispatchSubscriptionRequest(
                client,
                selector,
                _subscriber,
                new ReferenceCallback<object>(
                    (rc, response) => { callback.OnComplete(context, client, topics.Expression); },
                    (rc, error) =>
                    {
                        // The error goes to the session's own error handling first, and only then
                        // is the callback told to discard. A failed subscribe therefore shows up
                        // in both places.
                        InternalSession.OnError(new SessionError(error.ToString()));
                        callback.OnDiscard(context);
                    }));
        }

        /// <summary>
        /// <see cref="ISubscriptionControl.Unsubscribe(ISessionId, string, ISubscriptionCallback)"/>
        /// </summary>
        public void Unsubscribe(ISessionId client, string topics, ISubscriptionCallback callback)
        {
            // This mirrors the string Subscribe overload: an empty expression throws, and anything
            // else is parsed and passed on.
            if (string.IsNullOrEmpty(topics))
            {
                throw new ArgumentException("Null topics expression.");
            }

            ((ISubscriptionControl)this).Unsubscribe(client, _topicSelectorParser.Parse(topics), callback);
        }

        /// <summary>
        /// <see cref="ISubscriptionControl.Unsubscribe(ISessionId, ITopicSelector, ISubscriptionCallback)"/>
        /// </summary>
        public void Unsubscribe(ISessionId client, ITopicSelector topics, ISubscriptionCallback callback)
        {
            // The plain callback travels as the context, with the adapter as the callback, just as
            // in Subscribe.
            if (callback == null)
            {
                throw new ArgumentNullException("Null callback.");
            }

            ((ISubscriptionControl)this).Unsubscribe(client, topics, callback, new SubscriptionContextCallbackAdapter());
        }

        /// <summary>
        /// <see cref="ISubscriptionControl.Unsubscribe{TC}(ISessionId, string, TC, ISubscriptionContextCallback{TC})"/>
        /// </summary>
        public void Unsubscribe<TC>(ISessionId client, string topics, TC context, ISubscriptionContextCallback<TC> callback)
        {
            // Same validation and parsing as the context Subscribe string overload; only the
            // target method differs.
            if (string.IsNullOrEmpty(topics))
            {
                throw new ArgumentException("Null topics expression.");
            }

            ((ISubscriptionControl)this).Unsubscribe(client, _topicSelectorParser.Parse(topics), context, callback);
        }

        /// <summary>
        /// <see cref="ISubscriptionControl.Unsubscribe{TC}(ISessionId, ITopicSelector, TC, ISubscriptionContextCallback{TC})"/>
        /// </summary>
        public void Unsubscribe<TC>(ISessionId client, ITopicSelector topics, TC context, ISubscriptionContextCallback<TC> callback)
        {
            // As in Subscribe, the client and selector nulls are caught in
            // DispatchSubscriptionRequest, not here.
            if (callback == null)
            {
                throw new ArgumentNullException("Null callback.");
            }

            // The request is the same SubscriptionRequest that Subscribe sends. Only the service
            // reference it goes through decides that this is an unsubscribe.
            IInternalTopicSelector selector = _topicSelectorParser.AsInternalSelector(topics);
            DispatchSubscriptionRequest(
                client, 
                selector, 
                _unsubscriber, 
                new ReferenceCallback<object>(
                    (rc, response) => { callback.OnComplete(context, client, topics.Expression); },
                    (rc, error) =>
                    {
                        // The failure is reported to the session before OnDiscard, the same order
                        // as in Subscribe.
                        InternalSession.OnError(new SessionError(error.ToString()));
                        callback.OnDiscard(context);
                    }));
        }

        /// <summary>
        /// <see cref="ISubscriptionControl.SubscribeByFilter(string, string, ISubscriptionByFilterCallback)"/>
        /// </summary>
        public void SubscribeByFilter(string filter, string topics, ISubscriptionByFilterCallback callback)
        {
            // Both topics and callback are checked before parsing, so a null callback never leads
            // to a parse. The filter is not checked here; the generic overload checks it.
            if (string.IsNullOrEmpty(topics))
            {
                throw new ArgumentException(nameof(topics));
            }

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            ((ISubscriptionControl)this).SubscribeByFilter(filter, _topicSelectorParser.Parse(topics), callback, new FilterSubscriptionCallbackAdapter());
        }

        /// <summary>
        /// <see cref="ISubscriptionControl.SubscribeByFilter(string, ITopicSelector, ISubscriptionByFilterCallback)"/>
        /// </summary>
        public void SubscribeByFilter(string filter, ITopicSelector topics, ISubscriptionByFilterCallback callback)
        {
            // A null selector is rejected here, before the call reaches the generic overload,
            // which checks it again.
            if (topics == null)
            {
                throw new ArgumentNullException(nameof(topics));
            }
            
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            ((ISubscriptionControl)this).SubscribeByFilter(filter, topics, callback, new FilterSubscriptionCallbackAdapter());
        }

        /// <summary>
        /// <see cref="ISubscriptionControl.SubscribeByFilter{TC}(string, string, TC, ISubscriptionByFilterContextCallback{TC})"/>
        /// </summary>
        public void SubscribeByFilter<TC>(string filter, string topics, TC context, ISubscriptionByFilterContextCallback<TC> callback)
        {
            // Only the expression is checked here; the filter, context and callback are validated
            // in the overload this calls.
            if (string.IsNullOrEmpty(topics))
            {
                throw new ArgumentException("Null topics expression.");
            }

            ((ISubscriptionControl)this).SubscribeByFilter(filter, _topicSelectorParser.Parse(topics), context, callback);
        }

        /// <summary>
        /// <see cref="ISubscriptionControl.SubscribeByFilter{TC}(string, ITopicSelector, TC, ISubscriptionByFilterContextCallback{TC})"/>
        /// </summary>
        public void SubscribeByFilter<TC>(string filter, ITopicSelector topics, TC context, ISubscriptionByFilterContextCallback<TC> callback)
        {
            // Here both null and empty filters are rejected. The filter unsubscribe overload below
            // rejects only null, so an empty filter passes there and is sent.
            if (string.IsNullOrEmpty(filter))
            {
                throw new ArgumentException("filter");
            }

            if (topics == null)
            {
                throw new ArgumentNullException(nameof(topics));
            }

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // The filter request carries the filter text together with the internal selector.
            // Which sessions match is decided by whatever handles the request, and this method
            // only learns the count.
            IInternalTopicSelector selector = _topicSelectorParser.AsInternalSelector(topics);
            ClientFilterSubscribeRequest request = new ClientFilterSubscribeRequest(filter, selector);
            // This callback is typed to the filter result, so the lambda can read IsSuccess,
            // NumberSelected and Errors straight off the response.
            ReferenceCallback<ClientFilterResultBase> referenceCallback = new ReferenceCallback<ClientFilterResultBase>(
                (rc, response) => {
                    // For example, a successful response with NumberSelected 3 calls
                    // OnComplete(context, 3). An unsuccessful one calls OnRejected with its errors
                    // copied into a list.
                    if(response.IsSuccess)
                    {
                        callback.OnComplete(context, response.NumberSelected);
                    }
                    else
                    {
                        callback.OnRejected(context, response.Errors.ToList());
                    }
                },
                (rc, error) => { callback.OnError(context, ErrorReasonUtilities.ExceptionToErrorReason(error)); }
            );
            // The method returns as soon as the request is handed to the service; the count or
            // errors arrive later through the callback.
            _filterSubscriber.SendRequest(request, referenceCallback);
        }

        /// <summary>
        /// <see cref="ISubscriptionControl.UnsubscribeByFilter(string, string, ISubscriptionByFilterCallback)"/>
        /// </summary>
        public void UnsubscribeByFilter(string filter, string topics, ISubscriptionByFilterCallback callback)
        {
            // Only null topics are rejected here, so an empty string reaches the parser. The other
            // string overloads stop an empty string first with their own exception.
            if (topics == null)
            {
                throw new ArgumentNullException(nameof(topics));
            }

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            ((ISubscriptionControl)this).UnsubscribeByFilter(filter, _topicSelectorParser.Parse(topics), callback, new FilterSubscriptionCallbackAdapter());
        }

        /// <summary>
        /// <see cref="ISubscriptionControl.UnsubscribeByFilter(string, ITopicSelector, ISubscriptionByFilterCallback)"/>
        /// </summary>
        public void UnsubscribeByFilter(string filter, ITopicSelector topics, ISubscriptionByFilterCallback callback)
        {
            // Same checks as the selector SubscribeByFilter overload; the filter is left for the
            // generic overload.
            if (topics == null)
            {
                throw new ArgumentNullException(nameof(topics));
            }

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            ((ISubscriptionControl)this).UnsubscribeByFilter(filter, topics, callback, new FilterSubscriptionCallbackAdapter());
        }

        /// <summary>
        /// <see cref="ISubscriptionControl.UnsubscribeByFilter{TC}(string, string, TC, ISubscriptionByFilterContextCallback{TC})"/>
        /// </summary>
        public void UnsubscribeByFilter<TC>(string filter, string topics, TC context, ISubscriptionByFilterContextCallback<TC> callback)
        {
            // An empty expression throws before parsing; the remaining arguments are validated in
            // the overload this calls.
            if (string.IsNullOrEmpty(topics))
            {
                throw new ArgumentException("Null topics expression.");
            }

            ((ISubscriptionControl)this).UnsubscribeByFilter(filter, _topicSelectorParser.Parse(topics), context, callback);
        }

        /// <summary>
        /// <see cref="ISubscriptionControl.UnsubscribeByFilter{TC}(string, ITopicSelector, TC, ISubscriptionByFilterContextCallback{TC})"/>
        /// </summary>
        public void UnsubscribeByFilter<TC>(string filter, ITopicSelector topics, TC context, ISubscriptionByFilterContextCallback<TC> callback)
        {
            // Only a null filter is rejected; an empty filter is sent in the request as it stands.
            if (filter == null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            if (topics == null)
            {
                throw new ArgumentNullException(nameof(topics));
            }

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // The success and failure handling below mirrors SubscribeByFilter; only the request
            // type and the service reference differ.
            IInternalTopicSelector selector = _topicSelectorParser.AsInternalSelector(topics);
            ClientFilterUnsubscribeRequest request = new ClientFilterUnsubscribeRequest(filter, selector);
            ReferenceCallback<ClientFilterResultBase> referenceCallback = new ReferenceCallback<ClientFilterResultBase>(
                (rc, response) =>
                {
                    // NumberSelected is passed on unchanged, so the callback gets whatever count
                    // the response holds.
                    if (response.IsSuccess)
                    {
                        callback.OnComplete(context, response.NumberSelected);
                    }
                    else
                    {
                        callback.OnRejected(context, response.Errors.ToList());
                    }
                },
                (rc, error) => { callback.OnError(context, ErrorReasonUtilities.ExceptionToErrorReason(error)); }
            );
            // The request goes to the filter unsubscribe service; the outcome arrives only through
            // the callback.
            _filterUnsubscriber.SendRequest(request, referenceCallback);
        }

        #endregion

        /// <summary>
        /// Shared by Subscribe and Unsubscribe: the same SubscriptionRequest shape goes to
        /// whichever service the caller passes. The null checks throw to the caller at once, so on
        /// failure nothing is sent and the callback is never invoked.
        /// </summary>
        private static void DispatchSubscriptionRequest(
            ISessionId sessionId,
            IInternalTopicSelector selector,
            IServiceReference service,
            IReferenceCallback callback)
        {
            if (sessionId == null)
            {
                throw new ArgumentNullException("sessionid");
            }

            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            // The request pairs the target session with the internal selector. The result is
            // reported through the callback alone.
            service.SendRequest(new SubscriptionRequest(sessionId, selector), callback);
        }

        /// <summary>
        /// Lets the plain-callback overloads reuse the generic path: the plain callback rides along
        /// as the context, and each method here forwards to it.
        /// </summary>
        private class SubscriptionContextCallbackAdapter : ISubscriptionContextCallback<ISubscriptionCallback>
        {
            /// <summary>
            /// The discard carries no details, so the plain callback learns only that the request
            /// did not complete.
            /// </summary>
            public void OnDiscard(ISubscriptionCallback context)
            {
                context.OnDiscard();
            }

            /// <summary>
            /// The selector expression the generic path reports is passed through as the plain
            /// callback's selector argument.
            /// </summary>
            public void OnComplete(ISubscriptionCallback context, ISessionId client, string selector)
            {
                context.OnComplete(client, selector);
            }
        }

        /// <summary>
        /// Does for the filter overloads what the other adapter does for per-session requests,
        /// forwarding each of the three outcomes to the plain callback held as the context.
        /// </summary>
        private class FilterSubscriptionCallbackAdapter : ISubscriptionByFilterContextCallback<ISubscriptionByFilterCallback>
        {
            public void OnError(ISubscriptionByFilterCallback context, ErrorReason errorReason)
            {
                // The ErrorReason has already been built from the exception by the generic path
                // and is forwarded unchanged.
                context.OnError(errorReason);
            }

            /// <summary>
            /// numberSelected receives the response's NumberSelected count unchanged.
            /// </summary>
            public void OnComplete(ISubscriptionByFilterCallback context, int numberSelected)
            {
                context.OnComplete(numberSelected);
            }

            public void OnRejected(ISubscriptionByFilterCallback context, ICollection<Types.IErrorReport> errors)
            {
                // The errors arrive as the list the generic path copied from the response, and the
                // same collection is handed on.
                context.OnRejected(errors);
            }
        }
    }
}
