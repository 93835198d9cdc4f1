/*
 * Sends topic update requests from an update source to the server and reports each outcome back
 * through a caller-supplied callback. UpdateSourceDispatcher holds three service references, one
 * per request kind: a full update, a set of a raw value, and a delta carrying an id. Each method
 * wraps the callback in a ReferenceCallback that maps a server error response, a successful
 * response or a local exception onto OnError or OnSuccess. It then sends the request and returns
 * without waiting.
 */
using EvteNex.ClientInterface.Client.Content.Update;
using EvteNex.ClientInterface.Client.Internal.Services;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.CommandServices;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Topics;
using EvteNex.ClientInterface.CommandServices.Sources.Update;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// Container only; the dispatcher types are nested inside it.
    /// </summary>
    internal sealed class UpdateSourceDispatchers
    {
        /// <summary>
        /// Every member takes a conversation id, a topic, a payload, an opaque context and a
        /// callback; since the methods return void, results arrive only through the callback.
        /// </summary>
        public interface IUpdateSourceDispatcher
        {
            void Update<TContext>(
                ConversationId cid,
                string topic,
                IUpdate update,
                TContext context,
                ITopicUpdaterUpdateContextCallback<TContext> callback);

            void Set<TContext>(
                ConversationId cid,
                string topic,
                byte[] value,
                TContext context,
                ITopicUpdaterUpdateContextCallback<TContext> callback);

            void DeltaUpdate<TContext>(
                ConversationId cid,
                string topic,
                int deltaId,
                byte[] delta,
                TContext context,
                ITopicUpdaterUpdateContextCallback<TContext> callback);
        }

        public class UpdateSourceDispatcher : IUpdateSourceDispatcher
        {
            private readonly IInternalSession session;
            /// <summary>
            /// Each request kind goes to its own service reference; all share IServiceReference, so
            /// swapping two of them would still compile while sending requests to the wrong
            /// service.
            /// </summary>
            private readonly IServiceReference updateService;
            private readonly IServiceReference setService;
            private readonly IServiceReference deltaService;

            public UpdateSourceDispatcher(
                IInternalSession session,
                IServiceReference updateService,
                IServiceReference setService,
                IServiceReference deltaService)
            {
                this.session = session;
                this.updateService = updateService;
                this.setService = setService;
                this.deltaService = deltaService;
            }

            /// <summary>
            /// The topic and update are passed as they are to the request; this method makes no
            /// checks of its own.
            /// </summary>
            public void Update<TContext>(ConversationId cid, string topic, IUpdate update,
                TContext context, ITopicUpdaterUpdateContextCallback<TContext> callback)
            {
                // Two paths lead into the caller's callback: a response with IsError set passes on
                // the server's Reason, and an exception is first converted with
                // ErrorReasonUtilities.
                ReferenceCallback<UpdateSourceUpdateResponse> serviceCallback =
                    new ReferenceCallback<UpdateSourceUpdateResponse>(
                        (rc, response) =>
                        {
                            // A received response is not always a success, so IsError must be
                            // checked before OnSuccess is called.
                            if (response.IsError)
                            {
                                callback.OnError(context, response.Reason);
                            }
                            else
                            {
                                callback.OnSuccess(context);
                            }
                        },
                        (rc, error) =>
                        {
                            // Both lambdas capture context and hand it back untouched, so the
                            // caller can match each outcome to its own request.
                            callback.OnError(
                            context,
                            ErrorReasonUtilities.ExceptionToErrorReason(error));
                        });

                UpdateSourceUpdateRequest request = new UpdateSourceUpdateRequest(
                    cid,
                    topic,
                    update);

                // The request is sent last so the callback already exists when any response
                // arrives.
                updateService.SendRequest(request, serviceCallback);
            }

            public void Set<TContext>(
                ConversationId cid,
                string topic,
                byte[] value,
                TContext context,
                ITopicUpdaterUpdateContextCallback<TContext> callback)
            {
                // Same response handling as Update; a set request is also answered with
                // UpdateSourceUpdateResponse.
                ReferenceCallback<UpdateSourceUpdateResponse> serviceCallback =
                    new ReferenceCallback<UpdateSourceUpdateResponse>(
                        (rc, response) =>
                        {
                            if (response.IsError)
                            {
                                callback.OnError(context, response.Reason);
                            }
                            else
                            {
                                callback.OnSuccess(context);
                            }
                        },
                        (rc, error) =>
                        {
                            callback.OnError(
                            context,
                            ErrorReasonUtilities.ExceptionToErrorReason(error));
                        });

                // Carries the whole new value as raw bytes, unlike Update, which sends an IUpdate.
                UpdateSourceSetRequest request = new UpdateSourceSetRequest(
                    cid,
                    topic,
                    value);

                setService.SendRequest(request, serviceCallback);
            }

            public void DeltaUpdate<TContext>(
                ConversationId cid,
                string topic,
                int deltaId,
                byte[] delta,
                TContext context,
                ITopicUpdaterUpdateContextCallback<TContext> callback)
            {
                // Same callback mapping again; only the request and its target service differ
                // among the three methods.
                ReferenceCallback<UpdateSourceUpdateResponse> serviceCallback =
                    new ReferenceCallback<UpdateSourceUpdateResponse>(
                        (rc, response) =>
                        {
                            if (response.IsError)
                            {
                                callback.OnError(context, response.Reason);
                            }
                            else
                            {
                                callback.OnSuccess(context);
                            }
                        },
                        (rc, error) =>
                        {
                            callback.OnError(
                            context,
                            ErrorReasonUtilities.ExceptionToErrorReason(error));
                        });

                UpdateSourceDeltaRequest request = new UpdateSourceDeltaRequest(
                    cid,
                    topic,
                    deltaId,
                    delta);

                // Delta requests go to deltaService rather than updateService, even though both
                // update a topic.
                deltaService.SendRequest(request, serviceCallback);
            }
        }
    }
}
