/*
 * Starting state of an update stream for a topic addressed by path and the parent's topic type,
 * with no specification. ValidateAsync and SetAsync swap the parent to a pending validate or
 * pending set state holding a task completed here. They then send a create-stream request, or a
 * create-and-set request carrying the serialized value. The parent's callback runs before the
 * pending task completes. On success both methods report EXISTS whatever the response holds. On
 * failure the exception reaches the parent callback and the pending task, and is then rethrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Data;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    internal sealed class NewUpdateStream<TValue> : IInternalUpdateStream<TValue>
    {
        private readonly IDelegateUpdateStream<TValue> parentStream;

        /// <summary>
        /// Reading Value always throws here because no value has been sent yet.
        /// </summary>
        public TValue Value { get { throw new InvalidOperationException("No set request has been sent."); } }

        public NewUpdateStream(IDelegateUpdateStream<TValue> parentStream)
        {
            this.parentStream = parentStream;
        }

        public Task<TopicCreationResult> ValidateAsync() { return ValidateAsync(CancellationToken.None); }

        public async Task<TopicCreationResult> ValidateAsync(CancellationToken cancellationToken)
        {
            var pendingValidationResult = new TaskCompletionSource<TopicCreationResult>();
            parentStream.SetDelegateStream(new PendingValidateUpdateStream<TValue>(parentStream, pendingValidationResult.Task));

            // Unlike the add variant, the request carries the parent's topic type rather than a
            // topic specification.
            var createStreamRequest = new CreateUpdateStreamRequest(parentStream.TopicPath, parentStream.TopicType, parentStream.UpdateConstraint);

            try
            {
                var createStreamResponse = await parentStream.Services.CreateService
                    .SendRequestAsync<CreateUpdateStreamResponse>(createStreamRequest, cancellationToken).ConfigureAwait(false);
                parentStream.OnValidateCompleted(createStreamResponse);
                // Success is reported as EXISTS without reading the response, so callers never see
                // another creation result from this state.
                pendingValidationResult.SetResult(TopicCreationResult.EXISTS);

                return TopicCreationResult.EXISTS;
            }
            catch (Exception exception)
            {
                parentStream.OnValidateFailed(exception);
                pendingValidationResult.SetException(exception);
                throw;
            }
        }

        /// <summary>
        /// Callbacks belong to pending states; reaching one here throws because this state has sent
        /// no request.
        /// </summary>
        public void OnValidateFailed(Exception exception) { throw new InvalidOperationException("No validate request has been sent."); }

        public void OnValidateCompleted(CreateUpdateStreamResponse response) { throw new InvalidOperationException("No validate request has been sent."); }

        public Task<TopicCreationResult> SetAsync(TValue value) { return SetAsync(value, CancellationToken.None); }

        public async Task<TopicCreationResult> SetAsync(TValue value, CancellationToken cancellationToken)
        {
            parentStream.CheckValue(value);

            var pendingResult = new TaskCompletionSource<TopicCreationResult>();
            // Serializing before SetDelegateStream means a value that ToBytes rejects leaves this
            // state in place and sends nothing.
            var bytesValue = parentStream.DataType.ToBytes(value);
            parentStream.SetDelegateStream(new PendingSetUpdateStream<TValue>(parentStream, pendingResult.Task, value));

            var request = new CreateUpdateStreamAndSetRequest(parentStream.TopicPath, parentStream.TopicType, bytesValue, parentStream.UpdateConstraint);
            try
            {
                var response = await parentStream.Services.CreateAndSetService
                    .SendRequestAsync<CreateUpdateStreamResponse>(request, cancellationToken).ConfigureAwait(false);
                parentStream.OnSetCompleted(response);
                pendingResult.TrySetResult(TopicCreationResult.EXISTS);
                return TopicCreationResult.EXISTS;
            }
            catch (Exception exception)
            {
                parentStream.OnSetFailed(exception);
                // Completion is attempted rather than forced, so a pending task that has already
                // finished is left as it is.
                pendingResult.TrySetException(exception);
                throw;
            }
        }

        public void OnSetFailed(Exception exception) { throw new InvalidOperationException("No set request has been sent."); }

        public void OnSetCompleted(CreateUpdateStreamResponse response) { throw new InvalidOperationException("No set request has been sent."); }
    }
}
