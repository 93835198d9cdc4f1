/*
 * State held while a validate request is in flight and no value has been set. ValidateAsync lets
 * any number of callers wait on the one validate task. OnValidateCompleted moves the parent to a
 * validated state, and OnValidateFailed moves it to an invalid state with no value. SetAsync sends
 * nothing here. Instead it hands the same validate task and a new completion source to a pending
 * validate-and-set state, which sends the value once validation succeeds.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Data.Primitive;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    internal sealed class PendingValidateUpdateStream<TValue> : IInternalUpdateStream<TValue>
    {
        private readonly IDelegateUpdateStream<TValue> parentStream;
        private readonly Task<TopicCreationResult> pendingValidate;

        /// <summary>
        /// No value has been set in this state, so reading it throws.
        /// </summary>
        public TValue Value { get { throw new InvalidOperationException("No set request has been sent."); } }

        public PendingValidateUpdateStream(
            IDelegateUpdateStream<TValue> parentStream, Task<TopicCreationResult> pendingValidate)
        {
            this.parentStream = parentStream;
            this.pendingValidate = pendingValidate;
        }

        public Task<TopicCreationResult> ValidateAsync() { return ValidateAsync(CancellationToken.None); }

        public async Task<TopicCreationResult> ValidateAsync(CancellationToken cancellationToken)
        {
            var newPending = new TaskCompletionSource<TopicCreationResult>();
            // Cancelling ends only this caller's wait; the validate request keeps going and other
            // waiters are unaffected.
            var cancellation = cancellationToken.Register(() => { newPending.TrySetCanceled(); });

            try
            {
                // If the token cancels newPending first, WhenAny returns it and the await below
                // throws cancellation.
                if (await Task.WhenAny(pendingValidate, newPending.Task).ConfigureAwait(false) == pendingValidate)
                {
                    if (pendingValidate.IsFaulted)
                    {
                        var exception = pendingValidate.Exception.InnerException;
                        // Wrapping keeps the original message and cause, but every waiter receives
                        // an InvalidUpdateStreamException.
                        newPending.TrySetException(
                            new InvalidUpdateStreamException(exception.Message, exception));
                    }
                    else if (pendingValidate.IsCanceled)
                    {
                        newPending.TrySetCanceled();
                    }
                    else
                    {
                        newPending.TrySetResult(pendingValidate.Result);
                    }
                }

                return await newPending.Task.ConfigureAwait(false);
            }
            finally
            {
                cancellation.Dispose();
            }
        }

        public void OnValidateFailed(Exception exception)
        {
            // A null value is passed because no value was ever set in this state.
            parentStream.SetDelegateStream(new InvalidUpdateStream<TValue>(parentStream, null, exception));
        }

        public void OnValidateCompleted(CreateUpdateStreamResponse response)
        {
            parentStream.SetDelegateStream(new ValidatedUpdateStream<TValue>(parentStream, response));
        }

        public Task<TopicCreationResult> SetAsync(TValue value) { return SetAsync(value, CancellationToken.None); }

        public async Task<TopicCreationResult> SetAsync(TValue value, CancellationToken cancellationToken)
        {
            parentStream.CheckValue(value);

            // After CheckValue, null passes only for Int64, Double and String data types, and is
            // rejected before any state change.
            if (value == null
                && !(parentStream.DataType is Int64DataType)
                && !(parentStream.DataType is DoubleDataType)
                && !(parentStream.DataType is StringDataType))
            {
                throw new ArgumentException("null can only be passed for int64, double or string topics.");
            }

            var newResult = new TaskCompletionSource<TopicCreationResult>();
            // A token that is already cancelled completes newResult at once, yet the state below
            // still changes and the value stays queued.
            var cancellation = cancellationToken.Register(() => { newResult.TrySetCanceled(); });

            // The validate task is passed on, so the new state reacts to the same validate reply
            // and sends this value after it.
            parentStream.SetDelegateStream(new PendingValidateAndSetUpdateStream<TValue>(parentStream, pendingValidate, newResult, value));

            try { return await newResult.Task.ConfigureAwait(false); }
            finally { cancellation.Dispose(); }
        }

        /// <summary>
        /// No set request has been sent from this state, so set callbacks throw.
        /// </summary>
        public void OnSetFailed(Exception exception) { throw new InvalidOperationException("No set request has been sent."); }

        public void OnSetCompleted(CreateUpdateStreamResponse response) { throw new InvalidOperationException("No set request has been sent."); }
    }
}
