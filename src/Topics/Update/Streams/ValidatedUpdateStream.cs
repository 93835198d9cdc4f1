/*
 * Acts as the state an update stream delegates to once a stream ID is known but no value has been
 * set. It validates the stream or sets a first value by sending the stream ID through the parent's
 * services. It moves the parent on by replacing the parent's delegate: to SetUpdateStream when a
 * set starts, and to InvalidUpdateStream when validation fails. Both operations report their
 * outcome to the parent before returning EXISTS or rethrowing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Features;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    internal sealed class ValidatedUpdateStream<TValue>
        : IInternalUpdateStream<TValue>
    {
        private readonly CreateUpdateStreamResponse createUpdateStreamResponse;
        /// <summary>
        /// This is the stream whose services, data type and value check this state uses, and whose
        /// delegate it replaces when moving to another state.
        /// </summary>
        private readonly IDelegateUpdateStream<TValue> parentStream;

        /// <inheritdoc />
        public TValue Value => throw new InvalidOperationException("No set request has been sent.");

        public ValidatedUpdateStream(
            IDelegateUpdateStream<TValue> parentStream,
            CreateUpdateStreamResponse createUpdateStreamResponse)
        {
            this.createUpdateStreamResponse = createUpdateStreamResponse;
            this.parentStream = parentStream;
        }

        /// <inheritdoc />
        public Task<TopicCreationResult> ValidateAsync()
        {
            return ValidateAsync(CancellationToken.None);
        }

        /// <summary>
        /// On success the parent is notified and EXISTS is returned. Any exception, including
        /// cancellation, is reported to the parent and then rethrown unchanged.
        /// </summary>
        public async Task<TopicCreationResult> ValidateAsync(CancellationToken cancellationToken)
        {
            try
            {
                await parentStream.Services.ValidateService
                    .SendRequestAsync<object>(createUpdateStreamResponse.StreamId, cancellationToken)
                    .ConfigureAwait(false);

                parentStream.OnValidateCompleted(createUpdateStreamResponse);

                return TopicCreationResult.EXISTS;
            }
            catch (Exception ex)
            {
                parentStream.OnValidateFailed(ex);
                throw;
            }
        }

        public void OnValidateFailed(Exception exception)
        {
            // A failed validation moves the parent to InvalidUpdateStream, which keeps the
            // exception.
            parentStream.SetDelegateStream(new InvalidUpdateStream<TValue>(parentStream, null, exception));
        }

        /// <summary>
        /// A successful validation leaves this state in place, so the stream can still be validated
        /// again or set.
        /// </summary>
        public void OnValidateCompleted(CreateUpdateStreamResponse createUpdateStreamResponse)
        {
        }

        /// <inheritdoc />
        public Task<TopicCreationResult> SetAsync(TValue value)
        {
            return SetAsync(value, CancellationToken.None);
        }

        public async Task<TopicCreationResult> SetAsync(TValue value, CancellationToken cancellationToken)
        {
            // The value is checked and serialized first, so a rejected value throws before the
            // state changes.
            parentStream.CheckValue(value);

            var serializedValue = parentStream.DataType.ToBytes(value);

            // The delegate is replaced before the request is sent, so this state is no longer
            // current when the parent is told the outcome. This state's own set callbacks throw.
            parentStream.SetDelegateStream(new SetUpdateStream<TValue>(parentStream, createUpdateStreamResponse, value));

            try
            {
                var request = new UpdateStreamRequest(createUpdateStreamResponse.StreamId, serializedValue);
                await parentStream.Services.SetService.SendRequestAsync<object>(request, cancellationToken).ConfigureAwait(false);
                parentStream.OnSetCompleted(createUpdateStreamResponse);

                return TopicCreationResult.EXISTS;
            }
            catch (Exception ex)
            {
                parentStream.OnSetFailed(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public void OnSetFailed(Exception exception)
        {
            // No set is ever sent while this state is the delegate, so a set outcome reported to
            // it is an error.
            throw new InvalidOperationException("No set request has been sent.");
        }

        /// <inheritdoc />
        public void OnSetCompleted(CreateUpdateStreamResponse createUpdateStreamResponse)
        {
            throw new InvalidOperationException("No set request has been sent.");
        }
    }
}
