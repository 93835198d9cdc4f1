using System;
using EvteNex.ClientInterface.Collections.Immutable;

namespace EvteNex.ClientInterface.Reactive
{
    /// <summary>
    ///     Provides an observer that redirects calls to other observers.
    /// </summary>
    /// <typeparam name="TValue">
    ///     The type of value.
    /// </typeparam>
    /// <seealso cref="IObserver{TValue}"/>
    /// <seealso cref="IObservable{TValue}"/>
    /// <seealso cref="ValueDispatcher{TValue}"/>
    internal sealed class CompositeObserver<TValue> : IObserver<TValue>
    {
        /// <summary>
        /// Lazily built shared empty composite. Add and Remove never change an instance, so sharing
        /// it is fine.
        /// </summary>
        private static readonly Lazy<CompositeObserver<TValue>> EMPTY = new Lazy<CompositeObserver<TValue>>(() => new CompositeObserver<TValue>(ImmutableList.Create<IObserver<TValue>>(Array.Empty<IObserver<TValue>>())));

        /// <summary>
        /// Immutable list, so changes produce new composites instead of altering this one, and
        /// iterating it needs no lock.
        /// </summary>
        private readonly IImmutableList<IObserver<TValue>> streamObservers;

        /// <summary>
        ///     Gets a shared instance of an empty <see cref="CompositeObserver{TValue}"/>.
        /// </summary>
        /// <value>
        ///     A <see cref="CompositeObserver{TValue}"/> with no observers.
        /// </value>
        public static CompositeObserver<TValue> Empty
        {
            get
            {
                return EMPTY.Value;
            }
        }

        /// <summary>
        ///     Gets the number of observers contained by this observer.
        /// </summary>
        public int Count
        {
            get
            {
                // Zero for the shared Empty instance.
                return streamObservers.Count;
            }
        }

        /// <summary>
        ///     Constructs a new <see cref="CompositeObserver{TValue}"/> instance.
        /// </summary>
        /// <param name="observers">
        ///     The observers contained by this instance.
        ///     Calls to this object will be sent to the observers in order.
        /// </param>
        public CompositeObserver(IImmutableList<IObserver<TValue>> observers)
        {
            if (observers == null)
            {
                throw new ArgumentNullException("observers");
            }

            // Observers receive calls in list order, and Add and Remove keep that order.
            streamObservers = observers;
        }

        /// <inheritdoc />
        public void OnNext(TValue value)
        {
            // An observer that throws stops delivery to the observers after it in the list.
            foreach (IObserver<TValue> observer in streamObservers)
            {
                observer.OnNext(value);
            }
        }

        /// <inheritdoc />
        public void OnError(Exception error)
        {
            foreach (IObserver<TValue> observer in streamObservers)
            {
                observer.OnError(error);
            }
        }

        /// <inheritdoc />
        public void OnCompleted()
        {
            foreach (IObserver<TValue> observer in streamObservers)
            {
                observer.OnCompleted();
            }
        }

        /// <summary>
        ///     Gets a new <see cref="CompositeObserver{TValue}"/> with the provided
        ///     <paramref name="observer"/> added to this instance.
        /// </summary>
        /// <param name="observer">
        ///     The observer to add to the instance.
        ///     If <paramref name="observer"/> is null, or already present in
        ///     the composite observer, this instance is returned.
        /// </param>
        /// <returns>
        ///     A <see cref="CompositeObserver{TValue}"/> with the provided
        ///     <paramref name="observer"/> added this instance, if not already present.
        /// </returns>
        public CompositeObserver<TValue> Add(IObserver<TValue> observer)
        {
            // A null observer returns this instance unchanged rather than throwing.
            if (observer == null)
            {
                return this;
            }

            // The result is compared by reference: With returns the same list when the observer is
            // already present, and in that case this instance is kept.
            var newObservers = streamObservers.With(observer);
            // Returning this instance when nothing changed lets ValueDispatcher's compare-exchange
            // succeed without creating a new object.
            if (newObservers == streamObservers)
            {
                return this;
            }

            return new CompositeObserver<TValue>(newObservers);
        }

        /// <summary>
        ///     Gets a new <see cref="CompositeObserver{TValue}"/> without the provided
        ///     <paramref name="observer"/> in this instance.
        /// </summary>
        /// <param name="observer">
        ///     The observer to remove from the instance.
        ///     If <paramref name="observer"/> is null, or not present in the composite observer,
        ///     this instance is returned.
        /// </param>
        /// <returns>
        ///     A <see cref="CompositeObserver{TValue}"/> without the provided
        ///     <paramref name="observer"/> in this instance, if present.
        /// </returns>
        public CompositeObserver<TValue> Remove(IObserver<TValue> observer)
        {
            // A null observer returns this instance unchanged rather than throwing.
            if (observer == null)
            {
                return this;
            }
            
            // Without returns the same list when the observer is absent, and the reference check
            // below relies on that.
            var newObservers = streamObservers.Without(observer);
            if (newObservers == streamObservers)
            {
                return this;
            }

            return new CompositeObserver<TValue>(newObservers);
        }
    }
}
