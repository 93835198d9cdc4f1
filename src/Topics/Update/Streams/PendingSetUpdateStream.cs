/*
 * State entered while the first set request for a stream is in flight; it remembers the value sent
 * in that request. Further SetAsync calls are not sent at once: each is queued with its own
 * completion source and becomes the current Value. When the parent reports the outcome,
 * OnSetFailed moves to an invalid state and fails every queued caller. OnSetCompleted moves to a
 * set state and then flushes the queue. It sends either one delta from the first value to the last
 * queued one, or one full set request per queued value. ValidateAsync only waits for the first
 * request's result.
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
    internal sealed class PendingSetUpdateStream<TValue> : IInternalUpdateStream<TValue>
    {
        /// <summary>
        /// Value carried by the in-flight request; the conflating path computes its delta from this
        /// value.
        /// </summary>
        private readonly TValue initialValue;
        private readonly IDelegateUpdateStream<TValue> parentStream;
        private readonly Task<TopicCreationResult> pendingResult;
        /// <summary>
        /// Later sets queued in call order, each paired with the source that completes its caller's
        /// task.
        /// </summary>
        private readonly List<Tuple<TaskCompletionSource<TopicCreationResult>, TValue>> deferredUpdates =
            new List<Tuple<TaskCompletionSource<TopicCreationResult>, TValue>>();

        public TValue Value { get; private set; }

        public PendingSetUpdateStream(
            IDelegateUpdateStream<TValue> parentStream, Task<TopicCreationResult> pendingResult, TValue initialValue)
        {
            this.parentStream = parentStream;
            this.pendingResult = pendingResult;
            this.initialValue = initialValue;

            Value = initialValue;
        }

        public Task<TopicCreationResult> ValidateAsync() { return ValidateAsync(CancellationToken.None); }

        public async Task<TopicCreationResult> ValidateAsync(CancellationToken cancellationToken)
        {
            var newPending = new TaskCompletionSource<TopicCreationResult>();
            // Cancelling the token only ends this caller's wait; the first request keeps going.
            var cancellation = cancellationToken.Register(() => { newPending.TrySetCanceled(); });

            try
            {
                // WhenAny returns whichever finishes first: the shared result, or newPending if
                // the token cancelled it, in which case the await below throws cancellation.
                if (await Task.WhenAny(pendingResult, newPending.Task).ConfigureAwait(false) == pendingResult)
                {
                    if (pendingResult.IsFaulted)
                    {
                        // A failure is rewrapped as InvalidUpdateStreamException, keeping the
                        // original message and cause.
                        var exception = pendingResult.Exception.InnerException;
                        newPending.TrySetException(
                            new InvalidUpdateStreamException(exception.Message, exception));
                    }
                    else if (pendingResult.IsCanceled)
                    {
                        newPending.TrySetCanceled();
                    }
                    else
                    {
                        newPending.TrySetResult(pendingResult.Result);
                    }
                }

                return await newPending.Task.ConfigureAwait(false);
            }
            finally
            {
                cancellation.Dispose();
            }
        }

        public void OnValidateFailed(Exception exception) { throw new InvalidOperationException("No validate request has been sent."); }

        public void OnValidateCompleted(CreateUpdateStreamResponse response) { throw new InvalidOperationException("No validate request has been sent."); }

        public Task<TopicCreationResult> SetAsync(TValue value) { return SetAsync(value, CancellationToken.None); }

        public async Task<TopicCreationResult> SetAsync(TValue value, CancellationToken cancellationToken)
        {
            parentStream.CheckValue(value);

            // After CheckValue, null is let through only for Int64, Double and String data types;
            // any other type rejects it here, before anything is queued.
            if (value == null
                && !(parentStream.DataType is Int64DataType)
                && !(parentStream.DataType is DoubleDataType)
                && !(parentStream.DataType is StringDataType))
            {
                throw new ArgumentException("null can only be passed for int64, double or string topics.");
            }

            var result = new TaskCompletionSource<TopicCreationResult>();
            // Cancelling only cancels this caller's task. The entry stays queued and is still sent
            // when the first request completes, where the later TrySetResult has no effect.
            var cancellation = cancellationToken.Register(() => { result.TrySetCanceled(); });

            // Value always tracks the latest queued value, so the next state is built from it.
            Value = value;
            deferredUpdates.Add(new Tuple<TaskCompletionSource<TopicCreationResult>, TValue>(result, value));
            try { return await result.Task.ConfigureAwait(false); }
            finally { cancellation.Dispose(); }
        }

        public void OnSetFailed(Exception exception)
        {
            // The invalid state keeps the latest value, including queued values never sent; every
            // queued caller fails with the wrapped cause.
            parentStream.SetDelegateStream(new InvalidUpdateStream<TValue>(parentStream, new Tuple<TValue>(Value), exception));
            foreach (var update in deferredUpdates)
            {
                update.Item1.TrySetException(
                    new InvalidUpdateStreamException(exception.Message, exception));
            }
        }

        public void OnSetCompleted(CreateUpdateStreamResponse response)
        {
            parentStream.SetDelegateStream(new SetUpdateStream<TValue>(parentStream, response, Value));
            // With nothing queued, the state swap is all that is needed.
            if (deferredUpdates.Count == 0) { return; }

            // Only a response that both retains the value and supports conflation lets the queue
            // collapse into one delta; otherwise each value is sent whole.
            if (response.RetainsValue && response.SupportsConflation)
            {
                ProcessPendingUpdatesRetainsValue(response);
            }
            else
            {
                ProcessPendingUpdatesDoesntRetainValue(response);
            }
        }

        private void ProcessPendingUpdatesRetainsValue(CreateUpdateStreamResponse response)
        {
            // Example: 1 is sent first, then 2 and 3 are queued. lastValue is 3, a single delta
            // from 1 to 3 is sent, and both callers complete together when it returns.
            var lastValue = deferredUpdates[deferredUpdates.Count - 1].Item2;

            // The static Equals also accepts a null initial value.
            if (!Equals(initialValue, lastValue))
            {
                var delta = parentStream.CalculateDelta(initialValue, lastValue);
                var request = new UpdateStreamRequest(response.StreamId, delta);
                parentStream.Services.DeltaService.SendRequestAsync<object>(request, CancellationToken.None).ContinueWith(antecedent =>
                {
                    // Only a faulted send takes this branch; queued callers get the raw inner
                    // exception here, not a wrapped one.
                    if (antecedent.IsFaulted)
                    {
                        var exception = antecedent.Exception.InnerException;

                        parentStream.OnSetFailed(exception);
                        foreach (var deferred in deferredUpdates)
                        {
                            deferred.Item1.TrySetException(exception);
                        }
                    }
                    else
                    {
                        // The parent callback runs again with the original response before the
                        // callers are completed.
                        parentStream.OnSetCompleted(response);
                        foreach (var deferred in deferredUpdates)
                        {
                            deferred.Item1.TrySetResult(TopicCreationResult.EXISTS);
                        }
                    }
                });
            }
            else
            {
                // The last queued value equals the one already sent, so nothing goes to the server
                // and every caller completes at once.
                foreach (var deferred in deferredUpdates)
                {
                    deferred.Item1.TrySetResult(TopicCreationResult.EXISTS);
                }
            }
        }

        private void ProcessPendingUpdatesDoesntRetainValue(CreateUpdateStreamResponse response)
        {
            foreach (var update in deferredUpdates)
            {
                // Each queued value is serialized whole and sent in queue order. The sends are not
                // awaited, so replies may finish in any order.
                var request = new UpdateStreamRequest(response.StreamId, parentStream.DataType.ToBytes(update.Item2));
                parentStream.Services.SetService.SendRequestAsync<object>(request, CancellationToken.None).ContinueWith(antecedent =>
                {
                    if (antecedent.IsFaulted)
                    {
                        var exception = antecedent.Exception.InnerException;
                        parentStream.OnSetFailed(exception);
                        // The foreach variable is fresh on each iteration, so each continuation
                        // completes only its own caller.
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
