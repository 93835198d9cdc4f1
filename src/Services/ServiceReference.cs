/*
 * Sends requests to a remote service and routes the replies back to the caller. Each send opens a
 * new conversation on the session. When that conversation opens, its handler serializes the
 * request and sends it through the adapter, tagged with the definition's Id; the matching response
 * is deserialized and passed to a callback. SendRequest exposes this as a callback plus a cancel
 * handle, while SendRequestAsync wraps the same handler in a task and maps token cancellation to
 * discarding the conversation.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Extensions;
using EvteNex.ClientInterface.V4StackClient.Session;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.Services {
    internal sealed class ServiceReference : IServiceReference {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();
        private readonly IServiceAdapter serviceAdapter;
        private readonly IServiceDefinition serviceDefinition;
        private readonly ISerializer requestSerializer;
        private readonly ISerializer responseSerializer;
        private readonly IInternalSession session;

        public ServiceReference(IInternalSession session, IServiceAdapter serviceAdapter,
            ISerializer requestSerializer, ISerializer responseSerializer,
            IServiceDefinition serviceDefinition) {
            this.session = session;
            this.serviceAdapter = serviceAdapter;
            this.requestSerializer = requestSerializer;
            this.responseSerializer = responseSerializer;
            this.serviceDefinition = serviceDefinition;
        }

        /// <summary>
        /// Returns at once; the result arrives later on the callback, and Cancel discards the
        /// conversation so that the handler's OnDiscard reports a failure.
        /// </summary>
        public ICancellable SendRequest(object request, IReferenceCallback callback) {
            LOG.Debug("{0}.SendRequest({1}).", this, request);

            ResponseHandler responseHandler =
                new ResponseHandler(request, requestSerializer,
                    responseSerializer, serviceAdapter, serviceDefinition, callback);
            ConversationId cid = session.Conversations.NewConversation(responseHandler);
            return new Cancellable(session, cid);
        }

        public async Task<TResult> SendRequestAsync<TResult>(
            object request, CancellationToken cancellationToken) {
            LOG.Debug("{0}.SendRequestAsync({1}).", this, request);

            // Continuations run asynchronously, so code awaiting the task does not run inline on
            // the thread that completes it.
            TaskCompletionSource<TResult> result = new TaskCompletionSource<TResult>(
                TaskCreationOptions.RunContinuationsAsynchronously);

            // A token that is already cancelled yields a cancelled task without opening a
            // conversation, so nothing is sent.
            if (cancellationToken.IsCancellationRequested) {
                result.SetCanceled();
                return await result.Task.ConfigureAwait(continueOnCapturedContext: false);
            }

            ResponseHandler responseHandler =
                new ResponseHandler(request, requestSerializer,
                    responseSerializer, serviceAdapter, serviceDefinition,
                    new ReferenceCallback<TResult>(
                        (rc, response) => result.SetResult(response),
                        (rc, error) => result.SetException(ErrorReasonException.ToApiException(error))));

            ConversationId cid = session.Conversations.NewConversation(responseHandler);
            // Cancelling after the conversation is open discards it with a TaskCanceledException,
            // which reaches the callback's failure path through OnDiscard.
            CancellationTokenRegistration cancellation =
                cancellationToken.Register(() => session
                    .Conversations
                    .Discard(cid, new TaskCanceledException()));

            try {
                return await result.Task.ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (Exception e) when (!e.IsFatal()) {
                // A SessionClosedException on a session whose state is not yet closed moves the
                // session to CLOSE_FAILED, and the exception is then rethrown unchanged.
                if (e is SessionClosedException && !session.State.Closed) {
                    LOG.Error("SendRequestAsync: session state not closed for SessionClosedException.");
                    session.SetState(SessionState.CLOSE_FAILED);
                }
                throw;
            }
            finally {
                // Unregisters from the token once the task ends, so a later cancellation no longer
                // discards the finished conversation.
                cancellation.Dispose();
            }
        }

        public override string ToString() {
            return $"ServiceReference<{serviceDefinition}> {session}";
        }

        private sealed class Cancellable : ICancellable {
            private readonly IInternalSession session;
            private readonly ConversationId cid;

            public Cancellable(IInternalSession session, ConversationId cid) {
                this.session = session;
                this.cid = cid;
            }

            public void Cancel() {
                // Uses OperationCanceledException as the discard reason, unlike the
                // TaskCanceledException used by the async path.
                session.Conversations.Discard(cid, new OperationCanceledException());
            }
        }

        /// <summary>
        /// Carries one request through its conversation: OnOpen sends it, OnResponse delivers the
        /// reply, and OnDiscard reports a cancelled or dropped conversation; each path ends by
        /// informing the callback.
        /// </summary>
        private sealed class ResponseHandler : IResponseHandler {
            private readonly object request;
            private readonly ISerializer requestSerializer;
            private readonly ISerializer responseSerializer;
            private readonly IServiceAdapter serviceAdapter;
            private readonly IServiceDefinition serviceDefinition;
            private readonly IReferenceCallback referenceCallback;

            public ResponseHandler(object request, ISerializer requestSerializer,
                ISerializer responseSerializer, IServiceAdapter serviceAdapter,
                IServiceDefinition serviceDefinition, IReferenceCallback referenceCallback) {
                this.request = request;
                this.requestSerializer = requestSerializer;
                this.responseSerializer = responseSerializer;
                this.serviceAdapter = serviceAdapter;
                this.serviceDefinition = serviceDefinition;
                this.referenceCallback = referenceCallback;
            }

            public void OnOpen(ConversationId cid) {
                try {
                    serviceAdapter.SendRequest(serviceDefinition.Id, cid,
                        requestSerializer, request);
                }
                catch (Exception e) when (!e.IsFatal()) {
                    referenceCallback.OnFailure(e);
                    throw;
                }
            }

            public ResponseResult OnResponse(ConversationId cid, object response) {
                // The response must be a Stream; anything else fails at this cast before the
                // callback is told.
                Stream stream = (Stream) response;
                object responseObject = null;
                try {
                    responseObject = responseSerializer.Read(stream);
                }
                catch (IOException e) {
                    LOG.Debug(e, "Failed to deserialize response from {0}. {1}", serviceDefinition,
                        e.Message);
                    referenceCallback.OnFailure(e);

                    return ResponseResult.Done;
                }

                try {
                    referenceCallback.OnResponse(responseObject);
                }
                catch (Exception e) when (!e.IsFatal()) {
                    LOG.Error(e, "Request {0} callback method threw an exception. {1}",
                        referenceCallback, e.Message);
                }

                return ResponseResult.Done;
            }

            public void OnDiscard(ConversationId cid, Exception reason) {
                referenceCallback.OnFailure(reason);
            }
        }
    }
}
