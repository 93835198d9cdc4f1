using System;

namespace EvteNex.ClientInterface.Reactive
{
    /// <summary>
    ///     Helpers for implementing <see cref="IObserver{TValue}"/> interfaces.
    /// </summary>
    internal static class Observer
    {
        /// <summary>
        ///     Create an <see cref="IObserver{TValue}"/> instance that wraps the
        ///     provided action.
        /// </summary>
        /// <param name="onNext">
        ///     The action to invoke when an <see cref="IObserver{TValue}.OnNext" /> is invoked.
        /// </param>
        /// <typeparam name="TValue">
        ///     The type of value to be observed.
        /// </typeparam>
        public static IObserver<TValue> Create<TValue>(Action<TValue> onNext)
        {
            // Only onNext is required here; the absent error and completion handlers are passed as
            // null and ignored.
            if (onNext == null)
            {
                throw new ArgumentNullException("onNext");
            }

            // Passing null for onError and onCompleted means errors and completion are silently
            // dropped by this observer.
            return new ActionObserver<TValue>(onNext, null, null);
        }

        /// <summary>
        ///     Create an <see cref="IObserver{TValue}"/> instance that wraps the
        ///     provided actions.
        /// </summary>
        /// <param name="onNext">
        ///     The action to invoke when <see cref="IObserver{TValue}.OnNext" /> is invoked.
        /// </param>
        /// <param name="onCompleted">
        ///     The action to invoke when <see cref="IObserver{TValue}.OnCompleted" /> is invoked.
        /// </param>
        /// <typeparam name="TValue">
        ///     The type of value to be observed.
        /// </typeparam>
        public static IObserver<TValue> Create<TValue>(Action<TValue> onNext, Action onCompleted)
        {
            // Both actions are required; only onError is left out.
            if (onNext == null)
            {
                throw new ArgumentNullException("onNext");
            }
            if (onCompleted == null)
            {
                throw new ArgumentNullException("onCompleted");
            }

            // onError is null, so any error delivered to this observer is ignored.
            return new ActionObserver<TValue>(onNext, null, onCompleted);
        }

        /// <summary>
        ///     Create an <see cref="IObserver{TValue}"/> instance that wraps the
        ///     provided actions.
        /// </summary>
        /// <param name="onNext">
        ///     The action to invoke when <see cref="IObserver{TValue}.OnNext" /> is invoked.
        /// </param>
        /// <param name="onError">
        ///     The action to invoke when <see cref="IObserver{TValue}.OnError" /> is invoked.
        /// </param>
        /// <typeparam name="TValue">
        ///     The type of value to be observed.
        /// </typeparam>
        public static IObserver<TValue> Create<TValue>(Action<TValue> onNext, Action<Exception> onError)
        {
            // Both actions are required; only onCompleted is left out.
            if (onNext == null)
            {
                throw new ArgumentNullException("onNext");
            }
            if (onError == null)
            {
                throw new ArgumentNullException("onError");
            }

            // onCompleted is null, so completion is ignored.
            return new ActionObserver<TValue>(onNext, onError, null);
        }

        /// <summary>
        ///     Create an <see cref="IObserver{TValue}"/> instance that wraps the
        ///     provided actions.
        /// </summary>
        /// <param name="onNext">
        ///     The action to invoke when <see cref="IObserver{TValue}.OnNext" /> is invoked.
        /// </param>
        /// <param name="onError">
        ///     The action to invoke when <see cref="IObserver{TValue}.OnError" /> is invoked.
        /// </param>
        /// <param name="onCompleted">
        ///     The action to invoke when <see cref="IObserver{TValue}.OnCompleted" /> is invoked.
        /// </param>
        /// <typeparam name="TValue">
        ///     The type of value to be observed.
        /// </typeparam>
        public static IObserver<TValue> Create<TValue>(Action<TValue> onNext, Action<Exception> onError, Action onCompleted)
        {
            // Every action must be supplied for this overload.
            if (onNext == null)
            {
                throw new ArgumentNullException("onNext");
            }
            if (onError == null)
            {
                throw new ArgumentNullException("onError");
            }
            if (onCompleted == null)
            {
                throw new ArgumentNullException("onCompleted");
            }

            // All three handlers are set, so no callback is dropped.
            return new ActionObserver<TValue>(onNext, onError, onCompleted);
        }

        /// <summary>
        ///     An <see cref="IObserver{TValue}"/> instance that wraps an action.
        /// </summary>
        private sealed class ActionObserver<TValue> : IObserver<TValue>
        {
            private readonly Action<TValue> valueAction;
            private readonly Action<Exception> errorAction;
            private readonly Action completedAction;

            /// <summary>
            /// Any of the three actions may be null. Each callback then does nothing, as the
            /// null-conditional calls below show.
            /// </summary>
            public ActionObserver(Action<TValue> valueAction, Action<Exception> errorAction, Action completedAction)
            {
                this.valueAction = valueAction;
                this.errorAction = errorAction;
                this.completedAction = completedAction;
            }

            /// <inheritdoc />
            public void OnCompleted()
            {
                // A null completion action makes this call a no-op.
                completedAction?.Invoke();
            }

            /// <inheritdoc />
            public void OnError(Exception error)
            {
                // A null error action swallows the error.
                errorAction?.Invoke(error);
            }

            /// <inheritdoc />
            public void OnNext(TValue value)
            {
                // Null only if it was created outside the Create overloads, since each of those
                // requires onNext.
                valueAction?.Invoke(value);
            }
        }
    }
}
