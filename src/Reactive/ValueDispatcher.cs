using System;
using System.Threading;

namespace EvteNex.ClientInterface.Reactive
{
    /// <summary>
    ///     A value dispatcher, a simple implementation of <see cref="IObserver{TValue}"/>
    ///     and <see cref="IObservable{TValue}"/>.
    /// </summary>
    /// <typeparam name="TValue">
    ///     The value to be dispatched.
    /// </typeparam>
    internal sealed class ValueDispatcher<TValue> : IValueDispatcher<TValue>
    {
        /// <summary>
        /// Holds either a CompositeObserver while the dispatcher is open, or a CompleteObserver
        /// once it has ended. The type of this field is the dispatcher's state.
        /// </summary>
        private IObserver<TValue> valueObserver = CompositeObserver<TValue>.Empty;

        /// <summary>
        ///     Gets the number of observers watching this instance.
        /// </summary>
        public int ObserverCount
        {
            get
            {
                // Zero once the dispatcher has completed or errored, because the field then holds
                // a CompleteObserver.
                return (valueObserver as CompositeObserver<TValue>)?.Count ?? 0;
            }
        }

        /// <inheritdoc />
        public void OnNext(TValue value)
        {
            // After completion the CompleteObserver drops the value, so late values are ignored
            // rather than rejected.
            valueObserver.OnNext(value);
        }

        /// <inheritdoc />
        public void OnError(Exception error)
        {
            if (error == null)
            {
                throw new ArgumentNullException("error");
            }

            // A new error instance is created for each call so that late subscribers can see this
            // error.
            var newObserver = CompleteObserver<TValue>.CreateError(error);
            // The atomic swap ends the dispatcher. Only the caller that gets back a composite
            // notifies it, so observers hear the end once even if several threads finish at the
            // same time.
            var oldObserver = Interlocked.Exchange(ref valueObserver, newObserver) as CompositeObserver<TValue>;
            // The swapped-out composite is null when the dispatcher had already ended, so a second
            // end is not delivered to anyone.
            oldObserver?.OnError(error);
        }

        /// <inheritdoc />
        public void OnCompleted()
        {
            var newObserver = CompleteObserver<TValue>.CreateCompleted();
            // Swaps in the shared completed instance. A dispatcher that already ended gives back a
            // CompleteObserver, the cast yields null, and nothing is notified.
            var oldObserver = Interlocked.Exchange(ref valueObserver, newObserver) as CompositeObserver<TValue>;
            oldObserver?.OnCompleted();
        }

        /// <inheritdoc />
        public IDisposable Subscribe(IObserver<TValue> observer)
        {
            if (observer == null)
            {
                throw new ArgumentNullException("observer");
            }

            // Try to add the observer as long as the observer is not in the completed state.
            if (AddObserver(observer))
            {
                // The subscription holds the dispatcher only weakly, so it does not keep the
                // dispatcher alive.
                return new ValueSubscription(this, observer);
            }

            // Reached only when the dispatcher has already ended. The new observer is told
            // straight away how it ended instead of being added.
            var completeObserver = valueObserver as CompleteObserver<TValue>;
            if (completeObserver?.Error != null)
            {
                observer.OnError(completeObserver.Error);
            }
            else
            {
                observer.OnCompleted();
            }

            // There is nothing to remove later, so disposal does nothing.
            return new NoOpSubscription();
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Disposing is the same as completing; observers are told OnCompleted.
            OnCompleted();
        }

        /// <summary>
        ///     Performs a atomic add of an observer into our value observer.
        /// </summary>
        /// <param name="observer">
        ///     The observer to add into our value observer.
        /// </param>
        /// <returns>
        ///     <c>True</c> if the observer is subscribed, <c>false</c> if the observer is in the
        ///     completed state and so could not be added.
        /// </returns>
        private bool AddObserver(IObserver<TValue> observer)
        {
            // Lock-free retry loop: read the current state, build the new composite, and publish
            // it only if no other thread changed the field in between.
            var spinWait = new SpinWait();
            while (true)
            {
                var oldValueObserver = valueObserver;
                var compositeValueObserver = oldValueObserver as CompositeObserver<TValue>;
                if (compositeValueObserver == null)
                {
                    // The dispatcher has ended, so no observer can be added.
                    return false;
                }

                var newValueObserver = compositeValueObserver.Add(observer);

                // The following line will read from the value at memory address 'instance.valueObserver'.
                // Assuming that value has not been mutated since we checked it above, the value in memory 
                // will now (atomically) contain 'newValueObserver'.
                // If a subsequent consumer reads from 'instance.valueObserver', it will need to wait 
                // until our above write has completed. It will then read 'newValueObserver'.

                if (Interlocked.CompareExchange(ref valueObserver, newValueObserver, oldValueObserver) == oldValueObserver)
                {
                    // Also returns true when the observer was already present, because Add then
                    // returns the same composite and the exchange still succeeds.
                    return true;
                }
                else
                {
                    // Wait a short while then retry the above operation.
                    spinWait.SpinOnce();
                }
            }
        }

        /// <summary>
        ///     Performs a atomic remove of an observer into our value observer.
        /// </summary>
        /// <param name="observer">
        ///     The observer to remove from our value observer.
        /// </param>
        private void RemoveObserver(IObserver<TValue> observer)
        {
            // Same compare-and-swap retry pattern as AddObserver.
            var spinWait = new SpinWait();
            while (true)
            {
                var oldValueObserver = valueObserver;
                if (!(oldValueObserver is CompositeObserver<TValue> compositeValueObserver))
                {
                    // Once ended there is no composite to remove from, so removal is quietly
                    // skipped.
                    return;
                }

                var newValueObserver = compositeValueObserver.Remove(observer);

                // The following line will read from the value at memory address 'instance.valueObserver'.
                // Assuming that value has not been mutated since we checked it above, the value in memory 
                // will now (atomically) contain 'newValueObserver'.
                // If a subsequent consumer reads from 'instance.valueObserver', it will need to wait 
                // until our above write has completed. It will then read 'newValueObserver'.

                if (Interlocked.CompareExchange(ref valueObserver, newValueObserver, oldValueObserver) == oldValueObserver)
                {
                    return;
                }
                else
                {
                    // Wait a short while then retry the above operation.
                    spinWait.SpinOnce();
                }
            }
        }

        /// <summary>
        ///    An <see cref="IDisposable"/> subscription that removes an observer from our value dispatcher on disposal.
        /// </summary>
        private sealed class ValueSubscription : IDisposable
        {
            /// <summary>
            /// A weak reference, so a forgotten subscription does not keep the dispatcher
            /// reachable.
            /// </summary>
            private WeakReference<ValueDispatcher<TValue>> dispatcher;
            private IObserver<TValue> observer;

            public ValueSubscription(ValueDispatcher<TValue> dispatcher, IObserver<TValue> observer)
            {
                this.dispatcher = new WeakReference<ValueDispatcher<TValue>>(dispatcher);
                this.observer = observer;
            }

            public void Dispose()
            {
                // Clearing the observer atomically makes Dispose run its work once, even when
                // several threads call it at the same time.
                var currentObserver = Interlocked.Exchange(ref observer, null);
                if (currentObserver == null)
                {
                    return;
                }

                try
                {
                    // If the dispatcher has already been collected there is nothing to unsubscribe
                    // from.
                    if (dispatcher.TryGetTarget(out ValueDispatcher<TValue> target))
                    {
                        target.RemoveObserver(currentObserver);
                    }
                }
                catch (ObjectDisposedException)
                {
                    // Do nothing, nothing to unsubscribe from.
                }
                finally
                {
                    // Drops the weak reference whether or not removal succeeded.
                    dispatcher = null;
                }
            }
        }

        /// <summary>
        ///   An <see cref="IDisposable"/> implementation that performs no work on disposal.
        /// </summary>
        private sealed class NoOpSubscription : IDisposable
        {
            public void Dispose()
            {
                // No-op
            }
        }
    }
}
