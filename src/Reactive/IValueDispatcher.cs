using System;

namespace EvteNex.ClientInterface.Reactive
{
    /// <summary>
    /// Implementation of this interface passes the values, errors and completion it observes on to
    /// the observers subscribed to it.
    /// </summary>
    internal interface IValueDispatcher<TValue> : IObserver<TValue>, IObservable<TValue>, IDisposable
    {
        /// <summary>
        /// Gets the count of subscribed observers.
        /// </summary>
        int ObserverCount { get; }
    }
}
