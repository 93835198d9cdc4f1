/*
 * Starting state of an update stream whose topic is added from a topic specification.
 * ValidateAsync and SetAsync each first swap the parent to a pending state that holds a task this
 * object completes later. They then send an add-topic request, or an add-and-set request, through
 * the parent's services. On reply, the parent's completion callback runs before the pending task
 * finishes, and the server's creation result is returned. On failure, the exception goes to the
 * parent's failure callback and the pending task, and is then rethrown. The callback methods
 * throw, since this state has sent no request.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Data;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    internal sealed class NewAddUpdateStream<TValue> : IInternalUpdateStream<TValue>
    {
        private readonly ITopicSpecification specification;
        private readonly IDelegateUpdateStream<TValue> parentStream;

        /// <summary>
        /// No value exists yet in this state, so reading it always throws.
        /// </summary>
        public TValue Value { get { throw new InvalidOperationException("No set request has been sent."); } }

        public NewAddUpdateStream(IDelegateUpdateStream<TValue> parentStream, ITopicSpecification specification)
        {
            this.parentStream = parentStream;
            this.specification = specification;
        }

        public Task<TopicCreationResult> ValidateAsync() { return ValidateAsync(CancellationToken.None); }

        public async Task<TopicCreationResult> ValidateAsync(CancellationToken cancellationToken)
        {
            var pendingValidationResult = new TaskCompletionSource<TopicCreationResult>();
            // The swap comes before the request is sent, so the parent already holds the pending
            // state, with this task, while the add request is in flight.
            parentStream.SetDelegateStream(new PendingValidateUpdateStream<TValue>(parentStream, pendingValidationResult.Task));

            var addTopicRequest = new UpdateStreamAddTopicRequest(parentStream.TopicPath, specification, parentStream.UpdateConstraint);

            try
            {
                var addTopicResponse = await parentStream.Services.AddTopicService
                    .SendRequestAsync<UpdateStreamAddTopicResponse>(addTopicRequest, cancellationToken).ConfigureAwait(false);
                // The parent callback runs before the pending task completes, so code awaiting
                // that task resumes only after the callback has returned.
                parentStream.OnValidateCompleted(addTopicResponse);
                pendingValidationResult.SetResult(addTopicResponse.CreationResult);

                return addTopicResponse.CreationResult;
            }
            catch (Exception exception)
            {
                parentStream.OnValidateFailed(exception);
                pendingValidationResult.SetException(exception);
                throw;
            }
        }

        public void OnValidateFailed(Exception exception) { throw new InvalidOperationException("No validate request has been sent."); }

        public void OnValidateCompleted(CreateUpdateStreamResponse response) { throw new InvalidOperationException("No validate request has been sent."); }

        public Task<TopicCreationResult> SetAsync(TValue value) { return SetAsync(value, CancellationToken.None); }

        public async Task<TopicCreationResult> SetAsync(TValue value, CancellationToken cancellationToken)
        {
            parentStream.CheckValue(value);

            var pendingResult = new TaskCompletionSource<TopicCreationResult>();
            // The value is converted before the state swap, so if ToBytes throws, the parent keeps
            // this state and nothing is sent.
            var bytesValue = parentStream.DataType.ToBytes(value);
            parentStream.SetDelegateStream(new PendingSetUpdateStream<TValue>(parentStream, pendingResult.Task, value));

            // The value travels in the same request that adds the topic, so one reply covers both
            // the creation and the first set.
            var request = new AddAndSetTopicRequest(parentStream.TopicPath, specification, bytesValue, parentStream.UpdateConstraint);
            try
            {
                var response = await parentStream.Services.AddAndSetTopicService
                    .SendRequestAsync<UpdateStreamAddTopicResponse>(request, cancellationToken).ConfigureAwait(false);
                parentStream.OnSetCompleted(response);
                pendingResult.TrySetResult(response.CreationResult);
                return response.CreationResult;
            }
            catch (Exception exception)
            {
                parentStream.OnSetFailed(exception);
                // TrySetException does nothing if the pending task has already completed, instead
                // of throwing as SetException would.
                pendingResult.TrySetException(exception);
                throw;
            }
        }

        public void OnSetFailed(Exception exception) { throw new InvalidOperationException("No set request has been sent."); }

        public void OnSetCompleted(CreateUpdateStreamResponse response) { throw new InvalidOperationException("No set request has been sent."); }
    }
}
