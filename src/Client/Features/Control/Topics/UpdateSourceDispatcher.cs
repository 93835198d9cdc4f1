namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using CommandServices.Commands.Control.Topics;
    using Conversation;
    using Data;
    using Internal.Services;
    using Services;
    using V4StackClient.Session;
    using System;
    using CommandServices.Sources.Update;

    /// <summary>
    /// Update source dispatcher
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal sealed class UpdateSourceDispatcher : IUpdateSourceDispatcher
    {
        /// <summary>
        /// The session this instance belongs to.
        /// </summary>
        private readonly IInternalSession session;

        /// <summary>
        /// Set service reference for command set operations
        /// </summary>
        private readonly IServiceReference setService;

        /// <summary>
        /// Set service reference for command dynamic set delta operations
        /// </summary>
        private readonly IServiceReference deltaService;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="session">Currently active session.</param>
        /// <param name="setService">
        /// The service reference to invoke when dispatching set operations.
        /// </param>
        /// <param name="deltaService">
        /// The service reference to invoke when dispatching delta set operations.
        /// </param>
        public UpdateSourceDispatcher(IInternalSession session, IServiceReference setService, IServiceReference deltaService)
        {
            // The set and delta requests go to separate service references, which are supplied by
            // the caller.
            this.session = session;
            this.setService = setService;
            this.deltaService = deltaService;
        }

        /// <summary>
        /// <see cref="IUpdateSourceDispatcher.Set{TContext}"/>
        /// </summary>
        public void Set<TContext>(ConversationId cid, string topic, IInternalBytes value, TContext context, ITopicUpdaterUpdateContextCallback<TContext> callback)
        {
            var serverCallback = new ReferenceCallback<UpdateSourceUpdateResponse>(
                onResponse: (rc, response) =>
                {
                    // A reply can carry an error and still arrive normally. Such replies call
                    // OnError with the server's reason and never call OnSuccess.
                    if (response.IsError)
                    {
                        callback.OnError(context, response.Reason);
                        return;
                    }
                    callback.OnSuccess(context);
                },
                onError: (rc, error) =>
                {
                    // Transport or service failures are mapped to an ErrorReason, so the callback
                    // sees a single error shape.
                    callback.OnError(context, error.ExceptionToErrorReason());
                });

            // Only one of OnSuccess and OnError runs per request, and each receives the caller's
            // context unchanged.
            setService.SendRequest(new UpdateSourceSetRequest(cid, topic, value), serverCallback);
        }

        /// <summary>
        /// <see cref="IUpdateSourceDispatcher.DeltaUpdate{TContext}"/>
        /// </summary>
        public void DeltaUpdate<TContext>(ConversationId cid, string topic, IInternalBytes delta, TContext context, ITopicUpdaterUpdateContextCallback<TContext> callback)
        {
            var serverCallback = new ReferenceCallback<UpdateSourceUpdateResponse>(
                onResponse: (rc, response) =>
                {
                    if (response.IsError)
                    {
                        callback.OnError(context, response.Reason);
                        return;
                    }
                    callback.OnSuccess(context);
                },
                onError: (rc, error) =>
                {
                    callback.OnError(context, error.ExceptionToErrorReason());
                });

            // This handles replies the same way as Set but sends a delta request, which applies a
            // change to the topic's current value.
            deltaService.SendRequest(new UpdateSourceDeltaRequest(cid, topic, delta), serverCallback);
        }
    }
}
