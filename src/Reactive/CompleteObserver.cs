using System;

namespace EvteNex.ClientInterface.Reactive
{
    /// <summary>
    ///     Provides an observer that no-ops all further activity.
    /// </summary>
    /// <typeparam name="TValue">
    ///     The type of value.
    /// </typeparam>
    /// <seealso cref="IObserver{TValue}"/>
    /// <seealso cref="IObservable{TValue}"/>
    /// <seealso cref="ValueDispatcher{TValue}"/>
    internal sealed class CompleteObserver<TValue> : IObserver<TValue>
    {
        /// <summary>
        /// One shared error-free instance per TValue, created lazily on first use. Its Error is
        /// null, and that null is how callers recognise plain completion.
        /// </summary>
        private static readonly Lazy<CompleteObserver<TValue>> COMPLETED_OBSERVER = new Lazy<CompleteObserver<TValue>>(() => new CompleteObserver<TValue>(null));

        /// <summary>
        ///     Gets the <see cref="CompleteObserver{TValue}"/> instance indicating completion without error.
        /// </summary>
        public static CompleteObserver<TValue> CreateCompleted()
        {
            // Always returns the same instance, so callers may compare by reference.
            return COMPLETED_OBSERVER.Value;
        }

        /// <summary>
        ///     Gets the <see cref="CompleteObserver{TValue}"/> instance indicating completion with an error.
        /// </summary>
        /// <param name="error">
        ///     The error indicating why the processing of values completed.
        /// </param>
        /// <seealso cref="CreateCompleted"/>
        public static CompleteObserver<TValue> CreateError(Exception error)
        {
            // A null error would make this instance look like plain completion, so it is rejected
            // here.
            if (error == null)
            {
                throw new ArgumentNullException("error");
            }

            // Each error gets a new instance, because the Error it carries differs from call to
            // call.
            return new CompleteObserver<TValue>(error);
        }

        /// <summary>
        ///     Get the error indicating why processing completed with an error.
        /// </summary>
        /// <value>
        ///     Will be <c>null</c> if the values completed processing without error.
        /// </value>
        public Exception Error { get; private set; }

        /// <summary>
        ///     Constructs a new <see cref="CompleteObserver{TValue}" /> instance.
        /// </summary>
        /// <param name="error">
        ///     The error indicating why the processing of values completed.
        ///     Can be null, indicating that processing of values has completed without error.
        /// </param>
        private CompleteObserver(Exception error)
        {
            // Error is null only for the shared completed instance.
            Error = error;
        }

        /// <inheritdoc />
        public void OnNext(TValue value)
        {
        }

        /// <inheritdoc />
        public void OnError(Exception error)
        {
        }

        /// <inheritdoc />
        public void OnCompleted()
        {
        }
    }
}
