using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Data;
using NLog;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    /// <summary>
    /// Retrying implementation of an update source
    /// </summary>
    /// <since>5.7</since>
    /// <date>10th Jun 2016</date>
    internal sealed class RecoverableUpdateStream<TValue> : IRecoverableUpdateStream<TValue>
    {
        /// <summary>
        /// Shared by every instance; trace calls are guarded by IsTraceEnabled so messages are only
        /// built when tracing is on.
        /// </summary>
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();
        private readonly object locker = new object();
        private readonly Func<IUpdateStream<TValue>> streamSupplier;
        private readonly RetryStrategy strategy;
        private readonly List<PendingTopicUpdate<TValue>> queue;
        /// <summary>
        /// Starts at long.MinValue so each pending update gets a distinct sequence number, which
        /// keeps two updates with equal values apart in the queue.
        /// </summary>
        private long counter = long.MinValue;
        private IUpdateStream<TValue> delegateStream;
        /// <summary>
        /// Holds the first failure only; later failures never replace it until RecoverAsync clears
        /// it.
        /// </summary>
        private Exception priorException;
        /// <summary>
        /// Remaining recovery attempts, reset from the strategy each time recovery starts.
        /// </summary>
        private int reattempts;

        /// <summary>
        /// Gets the value.
        /// </summary>
        public TValue Value { get; private set; }

        /// <summary>
        /// Constructor. Create a retrying update source.
        /// </summary>
        public RecoverableUpdateStream(Func<IUpdateStream<TValue>> supplier, RetryStrategy strategy)
        {
            if (supplier  == null)
            {
                throw new ArgumentNullException("supplier");
            }
            // The supplier is called here once just to reject a null result, and then again below,
            // so it must cope with being called more than once.
            if (supplier() == null)
            {
                throw new ArgumentException("supplier returns null");
            }
            if (strategy == null)
            {
                throw new ArgumentNullException("strategy");
            }

            this.streamSupplier = supplier;
            // A fresh stream is taken from the supplier rather than reusing the one tested above.
            this.delegateStream = supplier();
            this.strategy = strategy;
            this.reattempts = strategy.Attempts;
            queue = new List<PendingTopicUpdate<TValue>>();
        }

        /// <summary>
        /// True if the prior exception is recoverable.
        /// </summary>
        public bool IsRecoverable
        {
            get
            {
                return IsRecoverableUpdateStream(priorException);
            }
        }

        private bool IsRecoverableUpdateStream(Exception exception)
        {
            if (exception == null)
            {
                return false;
            }
            // Walks the InnerException chain, so a ClusterRoutingException wrapped at any depth
            // still counts as recoverable. A null exception ends the walk as not recoverable.
            return (exception is ClusterRoutingException) || IsRecoverableUpdateStream(exception.InnerException);
        }

        /// <summary>
        /// Recover after a fatal error. Re-establishes the topic update stream and reapplies any updates that were pending.
        /// </summary>
        public Task RecoverAsync()
        {
            return RecoverAsync(CancellationToken.None);
        }

        /// <summary>
        /// Recover after a fatal error. Re-establishes the topic update stream and reapplies any updates that were pending.
        /// </summary>
        public async Task RecoverAsync(CancellationToken cancellationToken)
        {
            // Recovery is refused unless the first recorded failure, or one of its inner
            // exceptions, is a ClusterRoutingException.
            if (!IsRecoverableUpdateStream(priorException))
            {
                throw new InvalidOperationException("Can only recover following a recoverable exception", priorException);
            }

            // reset the strategy
            priorException = null;
            reattempts = strategy.Attempts;
            // Forces at least one pass even when the queue is empty, so the stream is always
            // re-created and revalidated.
            bool needsRecovery = true;

            // Loops until every queued update has been replayed and the last pass did not fail.
            while (queue.Count != 0 || needsRecovery)
            {
                needsRecovery = false;

                try
                {
                    // Blocks the calling thread for the strategy interval before each attempt,
                    // including the first.
                    UncheckedSleep(strategy.Interval);
                    if (LOG.IsTraceEnabled)
                    {
                        LOG.Trace("Attempting recovery of {} topic updates", QueueSize());
                    }

                    // Each attempt takes a brand new stream from the supplier. Validation must
                    // succeed before any queued update is replayed.
                    delegateStream = streamSupplier();
                    await delegateStream.ValidateAsync(cancellationToken).ConfigureAwait(false);
                    
                    if (LOG.IsTraceEnabled)
                    {
                        // Attempts already used, worked out from the count still left.
                        LOG.Trace("Completed recovery during attempt {}", (strategy.Attempts - reattempts));
                    }

                    await ProcessQueuedWork(cancellationToken).ConfigureAwait(false);
                    lock (locker)
                    {
                        priorException = null;
                    }
                }
                catch (Exception e)
                {
                    ProcessException(e);
                    needsRecovery = true;

                    // Guard against infinite revalidation attempts
                    if (reattempts != int.MaxValue)
                    {
                        reattempts--;
                    }

                    // A failure that is not recoverable ends recovery at once, whatever attempts
                    // are left.
                    if (!IsRecoverableUpdateStream(e) || reattempts <= 0)
                    {
                        throw new UpdateStreamRetryLimitException("Cannot recover within strategy: " + strategy, e);
                    }
                }
            }
        }

        /// <summary>
        /// Update the topic using the associated sets stream/data type.
        /// </summary>
        /// <param name="value">
        /// The updated value.
        /// </param>
        /// <returns>A task which will complete when the update has been applied</returns>
        /// <exception cref="NoSuchTopicException">if topic did not exist</exception>
        /// <exception cref="WrongTopicTypeException">if type of topic doesn't match</exception>
        /// <exception cref="WrongValueTypeException">if type of value doesn't match topic type</exception>
        /// <exception cref="TypeNotInitializedException">is the associated TopicSet has not been initialized</exception>
        public Task<TopicCreationResult> SetAsync(TValue value)
        {
            return SetAsync(value, CancellationToken.None);
        }

        /// <summary>
        /// Update the topic using the associated sets stream/data type.
        /// </summary>
        /// <param name="value">
        /// The updated value.
        /// </param>
        /// <param name="cancellationToken">
        /// The cancellation token.
        /// </param>
        /// <returns>A task which will complete when the update has been applied</returns>
        /// <exception cref="NoSuchTopicException">if topic did not exist</exception>
        /// <exception cref="WrongTopicTypeException">if type of topic doesn't match</exception>
        /// <exception cref="WrongValueTypeException">if type of value doesn't match topic type</exception>
        /// <exception cref="TypeNotInitializedException">is the associated TopicSet has not been initialized</exception>
        /// <exception cref="OperationCanceledException">if the operation was cancelled</exception>
        public async Task<TopicCreationResult> SetAsync(TValue value, CancellationToken cancellationToken)
        {
            PendingTopicUpdate<TValue> update;
            Task<TopicCreationResult> writeTask;

            // The update is queued before the write is awaited, so it is still there to be
            // replayed if the write fails.
            lock (locker)
            {
                update = new PendingTopicUpdate<TValue>(counter++, value);
                queue.Add(update);
            }

            writeTask = delegateStream.SetAsync(value, cancellationToken);
            update.InitTask(writeTask);

            try
            {
                TopicCreationResult result = await writeTask.ConfigureAwait(false);
                // The update leaves the queue only after the server acknowledges it, and that
                // value then becomes Value.
                ProcessUpdateResponse(update);
                return result;
            }
            catch (Exception e)
            {
                // The exception is recorded first so IsRecoverable and RecoverAsync can act on it,
                // and is then passed on to the caller.
                ProcessException(e);
                throw;
            }
        }

        /// <summary>
        /// Attempt to validate the topic based on associated topic type and specifications (if this update 
        /// sink was acquired via a TypedTopicSelector).
        /// <p>
        /// This method should be called in order to raise any validation errors immediately and prior to
        /// submitting data or connecting to the server.
        /// <p>
        /// Any exceptions reported by the future would also be raised by <seealso cref="SetAsync(TValue)"/> 
        /// and the asychronous nature of that method means that it would not be possible to correctly determine
        /// where a validation error occurred.
        /// 
        /// </summary>
        /// <returns>A future indicating whether the topic exists (or the result of a create) once it has successfully been created or raising an exception if the topic cannot be validated</returns>
        public Task<TopicCreationResult> ValidateAsync()
        {
            return ValidateAsync(CancellationToken.None);
        }

        /// <summary>
        /// Attempt to validate the topic based on associated topic type and specifications (if this update 
        /// sink was acquired via a TypedTopicSelector).
        /// <p>
        /// This method should be called in order to raise any validation errors immediately and prior to
        /// submitting data or connecting to the server.
        /// <p>
        /// Any exceptions reported by the future would also be raised by <seealso cref="SetAsync(TValue)"/> 
        /// and the asychronous nature of that method means that it would not be possible to correctly determine
        /// where a validation error occurred.
        /// 
        /// </summary>
        /// <param name="cancellationToken">
        ///          The cancellation token.
        ///          </param>
        /// <returns>A future indicating whether the topic exists (or the result of a create) once it has successfully been created or raising an exception if the topic cannot be validated</returns>
        public async Task<TopicCreationResult> ValidateAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Clears the last acknowledged value before validating, even if validation later
                // fails.
                Value = default(TValue); // Reset value to default if we re-establish the stream.
                return await delegateStream.ValidateAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                ProcessException(e);
                throw;
            }
        }

        /// <summary>
        /// Reapply the pending queue of unacknowledged sets.
        /// </summary>
        private async Task ProcessQueuedWork(CancellationToken cancellationToken)
        {
            // Replays the queue oldest first, one write at a time. Each acknowledged update is
            // removed before the next is sent, so a failure leaves the unsent updates in the
            // queue.
            while (queue.Count > 0)
            {
                PendingTopicUpdate<TValue> update = queue[0];
                try
                {
                    await delegateStream.SetAsync(update.UpdateValue, cancellationToken).ConfigureAwait(false);
                    ProcessUpdateResponse(update);
                }
                catch (Exception e)
                {
                    ProcessException(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Process a response. Mark the queued update as sent.
        /// </summary>
        /// <param name="update">the queued update</param>
        private void ProcessUpdateResponse(PendingTopicUpdate<TValue> update)
        {
            if (LOG.IsTraceEnabled)
            {
                LOG.Trace("Received SetAsync response: {}, result: {}", update.UpdateValue);
            }

            lock (locker)
            {
                // Equality is by sequence number and value, so only this exact pending entry is
                // matched.
                if (!queue.Contains(update))
                {
                    throw new InvalidOperationException("Cannot find topic update in queue " + update);
                }

                // Value follows acknowledged writes only, not writes that are still in flight.
                Value = update.UpdateValue;
                queue.Remove(update);
            }
        }

        /// <summary>
        /// Process an exception.
        /// </summary>
        /// <param name="exception">
        /// The exception.
        /// </param>
        private void ProcessException(Exception exception)
        {
            // The lock covers only recording the first exception; the queue itself is not locked
            // here.
            lock (locker)
            {
                if (priorException == null)
                {
                    priorException = exception;
                }

                if (IsRecoverableUpdateStream(exception) && LOG.IsTraceEnabled)
                {
                    LOG.Trace("Recoverable error detected. {} updates can be recovered.", queue.Count, exception);
                }
            }
        }

        /// <summary>
        /// Return the queue size.
        /// </summary>
        public int QueueSize()
        {
            return queue.Count;
        }

        /// <summary>
        /// Returns a string representation of this update source.
        /// </summary>
        public override string ToString()
        {
            return "RecoverableUpdateStream[strategy=" + strategy + ", delegate=" + delegateStream + ", priorException=" + priorException + "]";
        }
        
        /// <summary>
        /// Sleeps, checking for interuptions.
        /// </summary>
        private static void UncheckedSleep(int interval)
        {
            try
            {
                LOG.Trace("Pausing for {}ms", interval);
                // Blocks the calling thread, including when called from an async method.
                Thread.Sleep(interval);
            }
            catch (ThreadInterruptedException)
            {
                throw;
            }
        }
    }

    internal class PendingTopicUpdate<T>
    {
        /// <summary>
        /// Sequence number that keeps two pending updates with the same value distinct.
        /// </summary>
        private readonly long counter;

        public PendingTopicUpdate(long counter, T updateValue)
        {
            this.counter = counter;
            this.UpdateValue = updateValue;
        }

        /// <returns> the updateValue </returns>
        public T UpdateValue { get; set; }

        public Task<TopicCreationResult> UpdateTask { get; set; }

        public void InitTask(Task<TopicCreationResult> newTask)
        {
            lock (this)
            {
                // The task can be attached only once; a second call throws.
                if (UpdateTask != null)
                {
                    throw new InvalidOperationException("task is already set");
                }

                UpdateTask = newTask;
            }
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            if (obj is PendingTopicUpdate<T> that)
            {
                // Calls Equals on UpdateValue, so a null value here throws.
                return this.counter == that.counter && this.UpdateValue.Equals(that.UpdateValue);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Must agree with Equals: both use the counter and the value.
            return HashCode.Combine(counter.GetHashCode(), UpdateValue.GetHashCode());
        }
    }
}
