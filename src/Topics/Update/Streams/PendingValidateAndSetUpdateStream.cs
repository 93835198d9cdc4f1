/*
 * State entered when a value is set while a validate request is still in flight. It holds the
 * validate task and a queue of sets that begins with the triggering value. Further SetAsync calls
 * join the queue and replace Value. If the validate request fails, OnValidateFailed moves to an
 * invalid state and fails every queued caller. If it succeeds, OnValidateCompleted moves to a set
 * state and sends the queue, either just the latest value or each value in turn. ValidateAsync
 * waits on the same validate task, and the set callbacks throw because this state has sent no set
 * request.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Data.Primitive;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    internal sealed class PendingValidateAndSetUpdateStream<TValue> : IInternalUpdateStream<TValue>
    {
        private readonly IDelegateUpdateStream<TValue> parentStream;
        /// <summary>
        /// Same task the pending validate state was given; the new-stream state that sent the
        /// validate request completes it after the parent's callback has run.
        /// </summary>
        private readonly Task<TopicCreationResult> pendingValidate;
        /// <summary>
        /// Queued sets in call order; the constructor always adds the first entry.
        /// </summary>
        private readonly List<Tuple<TaskCompletionSource<TopicCreationResult>, TValue>> deferredUpdates =
            new List<Tuple<TaskCompletionSource<TopicCreationResult>, TValue>>();

        public TValue Value { get; private set; }

        public PendingValidateAndSetUpdateStream(
            IDelegateUpdateStream<TValue> parentStream,
            Task<TopicCreationResult> pendingValidate,
            TaskCompletionSource<TopicCreationResult> deferredResult,
            TValue nextValue)
        {
            this.parentStream = parentStream;
            this.pendingValidate = pendingValidate;
            Value = nextValue;
            // The caller of the triggering set waits on deferredResult, so it completes along with
            // the others when the queue is sent.
            deferredUpdates.Add(new Tuple<TaskCompletionSource<TopicCreationResult>, TValue>(deferredResult, nextValue));
        }

        public Task<TopicCreationResult> ValidateAsync() { return ValidateAsync(CancellationToken.None); }

        public async Task<TopicCreationResult> ValidateAsync(CancellationToken cancellationToken)
        {
            var newPending = new TaskCompletionSource<TopicCreationResult>();
            // Cancelling ends only this caller's wait, not the validate request.
            var cancellation = cancellationToken.Register(() => { newPending.TrySetCanceled(); });

            try
            {
                if (await Task.WhenAny(pendingValidate, newPending.Task).ConfigureAwait(false) == pendingValidate)
                {
                    if (pendingValidate.IsFaulted)
                    {
                        var exception = pendingValidate.Exception.InnerException;
                        // Failures are rewrapped as InvalidUpdateStreamException with the original
                        // message and cause.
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
            // The invalid state keeps the last queued value, which was never sent to the server.
            parentStream.SetDelegateStream(new InvalidUpdateStream<TValue>(parentStream, new Tuple<TValue>(deferredUpdates[deferredUpdates.Count - 1].Item2), exception));
            foreach (var update in deferredUpdates)
            {
                update.Item1.TrySetException(
                    new InvalidUpdateStreamException(exception.Message, exception));
            }
        }

        public void OnValidateCompleted(CreateUpdateStreamResponse response)
        {
            if (deferredUpdates.Count == 0) { return; }
            if (!Equals(deferredUpdates[deferredUpdates.Count - 1].Item2, Value)) { return; }

            // The set state starts from the latest value, before any of the queued sends finish.
            parentStream.SetDelegateStream(new SetUpdateStream<TValue>(parentStream, response, Value));
            // A topic that retains its value and supports conflation needs only the final value;
            // otherwise every queued value is sent.
            if (response.RetainsValue && response.SupportsConflation)
            {
                ProcessPendingUpdatesRetainsValue(response);
            }
            else
            {
                ProcessPendingUpdatesDoesntRetainValue(response);
            }
        }

        public Task<TopicCreationResult> SetAsync(TValue value) { return SetAsync(value, CancellationToken.None); }

        public async Task<TopicCreationResult> SetAsync(TValue value, CancellationToken cancellationToken)
        {
            parentStream.CheckValue(value);

            // After CheckValue, null passes only for Int64, Double and String data types.
            if (value == null
                && !(parentStream.DataType is Int64DataType)
                && !(parentStream.DataType is DoubleDataType)
                && !(parentStream.DataType is StringDataType))
            {
                throw new ArgumentException("null can only be passed for int64, double or string topics.");
            }

            var result = new TaskCompletionSource<TopicCreationResult>();
            // Cancellation only cancels this caller's task; the value stays queued and is still
            // sent after validation succeeds.
            var cancellation = cancellationToken.Register(() => { result.TrySetCanceled(); });

            Value = value;
            deferredUpdates.Add(new Tuple<TaskCompletionSource<TopicCreationResult>, TValue>(result, value));
            try { return await result.Task.ConfigureAwait(false); }
            finally { cancellation.Dispose(); }
        }

        /// <summary>
        /// No set request has left this state, so a set callback here throws.
        /// </summary>
        public void OnSetFailed(Exception exception) { throw new InvalidOperationException("No set request has been sent."); }

        public void OnSetCompleted(CreateUpdateStreamResponse response) { throw new InvalidOperationException("No set request has been sent."); }

        private void ProcessPendingUpdatesRetainsValue(CreateUpdateStreamResponse response)
        {
            // There is no earlier value to diff against, so the latest value is sent whole rather
            // than as a delta. Example: with 2 and 3 queued, only 3 is sent, and both callers
            // complete on its reply.
            var currentValue = parentStream.DataType.ToBytes(Value);
            var request = new UpdateStreamRequest(response.StreamId, currentValue);
            parentStream.Services.SetService.SendRequestAsync<object>(request, CancellationToken.None).ContinueWith(antecedent =>
            {
                if (antecedent.IsFaulted)
                {
                    var exception = antecedent.Exception.InnerException;

                    parentStream.OnSetFailed(exception);
                    foreach (var deferred in deferredUpdates)
                    {
                        // Callers get the raw inner exception here, unlike the wrapped exception
                        // given on validate failure.
                        deferred.Item1.TrySetException(exception);
                    }
                }
                else
                {
                    // Only a faulted send fails. Any other outcome reports the original response
                    // to the parent and completes every caller with EXISTS.
                    parentStream.OnSetCompleted(response);
                    foreach (var deferred in deferredUpdates)
                    {
                        deferred.Item1.TrySetResult(TopicCreationResult.EXISTS);
                    }
                }
            });
        }

        private void ProcessPendingUpdatesDoesntRetainValue(CreateUpdateStreamResponse response)
        {
            foreach (var update in deferredUpdates)
            {
                // Each value is sent whole in queue order without awaiting, so replies may arrive
                // in any order, and each continuation completes only its own caller.
                var request = new UpdateStreamRequest(response.StreamId, parentStream.DataType.ToBytes(update.Item2));
                parentStream.Services.SetService.SendRequestAsync<object>(request, CancellationToken.None).ContinueWith(antecedent =>
                {
                    if (antecedent.IsFaulted)
                    {
                        var exception = antecedent.Exception.InnerException;
                        parentStream.OnSetFailed(exception);
                        update.Item1.TrySetException(exception);
                    }
                    else
                    {
                        parentStream.OnSetCompleted(response);
                        update.Item1.TrySetResult(TopicCreationResult.EXISTS);
                    }
                });
            }
        }
    }
}
