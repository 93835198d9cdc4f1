/*
 * Stands in for an update stream that cannot be used: every ValidateAsync and SetAsync call
 * returns the same task, already faulted at construction with an InvalidUpdateStreamException that
 * wraps the given exception. The completion and failure callbacks do nothing. Value still returns
 * a current value when one was supplied.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    /// <summary>
    /// An update stream whose operations all fail with the exception it was created with.
    /// </summary>
    internal sealed class InvalidUpdateStream<TValue> : IInternalUpdateStream<TValue>
    {
        public TValue Value
        {
            get
            {
                // A null tuple means no value was supplied; a supplied tuple is returned even when
                // its item is null.
                if (currentValue == null)
                {
                    throw new InvalidOperationException("No value present.");
                }
                return currentValue.Item1;
            }
        }

        private readonly Tuple<TValue> currentValue;
        private readonly Task<Client.Features.TopicCreationResult> faultedTask;
        private readonly IDelegateUpdateStream<TValue> parentStream;

        public InvalidUpdateStream(IDelegateUpdateStream<TValue> parentStream,
            Tuple<TValue> currentValue, Exception exception)
        {
            this.parentStream = parentStream;
            this.currentValue = currentValue;
            // The faulted task is built once, so every caller observes the same exception
            // instance. The exception argument must not be null, because its Message is read here.
            faultedTask = Task.FromException<Client.Features.TopicCreationResult>(
                new Client.Features.InvalidUpdateStreamException(exception.Message, exception));
        }

        public Task<Client.Features.TopicCreationResult> ValidateAsync()
        {
            return ValidateAsync(CancellationToken.None);
        }

        /// <summary>
        /// The cancellation token is ignored, since the result is fixed.
        /// </summary>
        public Task<Client.Features.TopicCreationResult> ValidateAsync(CancellationToken cancellationToken)
        {
            return faultedTask;
        }

        /// <summary>
        /// The callbacks are empty because the stream cannot change state.
        /// </summary>
        public void OnValidateFailed(Exception exception) { }

        public void OnValidateCompleted(CreateUpdateStreamResponse response) { }

        public Task<Client.Features.TopicCreationResult> SetAsync(TValue value)
        {
            return SetAsync(value, CancellationToken.None);
        }

        public Task<Client.Features.TopicCreationResult> SetAsync(TValue value, CancellationToken cancellationToken)
        {
            // The value is discarded and the stored faulted task is returned.
            return faultedTask;
        }

        public void OnSetFailed(Exception exception) { }

        public void OnSetCompleted(CreateUpdateStreamResponse response) { }
    }
}
