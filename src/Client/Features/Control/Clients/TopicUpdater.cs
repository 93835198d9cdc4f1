/*
 * Sends topic updates to the server, either as a full value or as a delta, each through its own
 * service, and reports the outcome through a callback with a per-call context. The two service
 * references are obtained once at construction and reused for every call. Value updaters made here
 * wrap a data type and get this instance as their bytes updater.
 */
using System;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Internal.Services;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Topics;
using EvteNex.ClientInterface.CommandServices.Types;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.TopicSelectors;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients {
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal class TopicUpdater : AbstractUpdater {

        public TopicUpdater(IInternalSession internalSession, IDataTypes dataTypes, ITopicSelectorParser topicSelectorParser)
            : base(dataTypes, topicSelectorParser) {

            setService = internalSession.ServiceLocator.ObtainService(StandardServices.UPDATE_TOPIC_SET);
            deltaService = internalSession.ServiceLocator.ObtainService(StandardServices.UPDATE_TOPIC_DELTA);
        }

        public override void UpdateBytes<TContext>(
                string topicPath, IInternalBytes value, TContext context,
                ITopicUpdaterUpdateContextCallback<TContext> callback) {

            setService.SendRequest(new UpdateTopicSetRequest(topicPath, value), new ReferenceCallback<UpdateTopicResponse>(
                (rc, response) => {
                    // A reply that arrives but carries an error is reported with the server's
                    // error reason, rather than being treated as a transport failure.
                    if (response.Response.IsError) {
                        callback.OnError(context, response.Error);
                    } else {
                        callback.OnSuccess(context);
                    }
                },
                (rc, error) => {
                    // A failure to send or receive is turned from an exception into an error
                    // reason, so the callback sees one error type on both paths.
                    callback.OnError(context, ErrorReasonUtilities.ExceptionToErrorReason(error));
                }));
        }

        public override void ApplyDelta<TContext>(
                string topicPath, IInternalBytes delta, TContext context,
                ITopicUpdaterUpdateContextCallback<TContext> callback) {

            // Handles the outcome the same way as UpdateBytes; only the request type and the
            // service differ.
            deltaService.SendRequest(new UpdateTopicDeltaRequest(topicPath, delta), new ReferenceCallback<UpdateTopicResponse>(
                (rc, response) => {
                    if (response.Response.IsError) {
                        callback.OnError(context, response.Error);
                    } else {
                        callback.OnSuccess(context);
                    }
                },
                (rc, error) => {
                    callback.OnError(context, ErrorReasonUtilities.ExceptionToErrorReason(error));
                }));
        }

        protected override IValueUpdater<TValue> CreateValueUpdater<TValue>(
                IDataType<TValue> dataType, ITopicSelectorParser topicSelectorParser) {
            // Returns the plain universal updater, with this instance as its bytes updater.
            return new UniversalValueUpdater<TValue>(dataType, this);
        }

        private readonly IServiceReference setService;
        private readonly IServiceReference deltaService;
    }
}
