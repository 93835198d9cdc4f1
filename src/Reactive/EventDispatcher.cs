/*
 * Bridges a .NET event to observers. The constructor attaches one handler through the supplied
 * subscribe callback, and that handler pushes each event value into a ValueDispatcher that
 * observers subscribe to. Dispose detaches the handler through the unsubscribe callback and then
 * disposes the dispatcher, and it does this at most once.
 */
using System;
using System.Threading;

using EvteNex.DiffusionCore.ExtensionMethods;

namespace EvteNex.ClientInterface.Reactive
{
    /// <summary>
    /// An observable that dispatches from
    /// an event. This is used for races in unsubscription and late
    /// event dispatch, as well as cleanup.
    /// </summary>
    /// <typeparam name="TValue">values provided by the event</typeparam>
    internal sealed class EventDispatcher<TValue>
        : IEventDispatcher<TValue>
    {
        /// <summary>
        /// Not readonly because Dispose swaps it to null, and a null value marks the instance as
        /// disposed.
        /// </summary>
        private Action<EventHandler<TValue>> onUnsubscribe;
        private readonly EventHandler<TValue> eventHandler;
        private readonly IValueDispatcher<TValue> dispatcher;

        public int ObserverCount
            => dispatcher.ObserverCount;

        public EventDispatcher(
            Action<EventHandler<TValue>> onSubscribe,
            Action<EventHandler<TValue>> onUnsubscribe)
        {
            if (onSubscribe == null)
            {
                throw new ArgumentNullException(nameof(onSubscribe));
            }

            if (onUnsubscribe == null)
            {
                throw new ArgumentNullException(nameof(onUnsubscribe));
            }

            dispatcher = new ValueDispatcher<TValue>();
            // The sender argument is ignored, so only the value reaches observers.
            eventHandler = (_, value) =>
            {
                dispatcher.OnNext(value);
            };

            this.onUnsubscribe = onUnsubscribe;

            // Called last, after the dispatcher and handler exist, so an event raised during
            // subscription already has somewhere to go.
            onSubscribe(eventHandler);
        }

        public IDisposable Subscribe(IObserver<TValue> observer)
        {
            return dispatcher.Subscribe(observer);
        }

        public void Dispose()
        {
            // The atomic swap lets only the first of repeated or concurrent Dispose calls proceed;
            // later calls see null and return at once.
            var unsubscribe = Interlocked.Exchange(
                ref onUnsubscribe,
                null);

            if (unsubscribe == null)
            {
                return;
            }

            // Detaching first stops the source from feeding the handler before the dispatcher it
            // forwards to is disposed.
            unsubscribe(eventHandler);

            dispatcher.SafeDispose();
        }
    }
}
