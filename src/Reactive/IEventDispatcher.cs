using System;

namespace EvteNex.ClientInterface.Reactive
{
    /// <summary>
    /// Implementation of this interface provides a mechanism to
    /// orchestrate a sequence of invocations of observer callbacks.
    /// </summary>
    internal interface IEventDispatcher<out TValue> : IObservable<TValue>, IDisposable
    {
        /// <summary>
        /// Gets the count of registered event observers.
        /// </summary>
        int ObserverCount { get; }
    }
}
