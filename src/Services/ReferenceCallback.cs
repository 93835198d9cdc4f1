using System;
using EvteNex.ClientInterface.Conversation;

namespace EvteNex.ClientInterface.Services
{
    /// <summary>
    /// This is used as an <see cref="IReferenceCallback"/> (I.e. when a session sends an
    /// API request).
    /// </summary>
    internal sealed class ReferenceCallback<TResponse> : IReferenceCallback
    {
        private readonly Action<IReferenceCallback, TResponse> onResponse;
        private readonly Action<IReferenceCallback, Exception> onError;

        public ReferenceCallback(Action<IReferenceCallback, TResponse> onResponse,
                                 Action<IReferenceCallback, Exception> onError)
        {
            // Either handler may be null, in which case that outcome is dropped silently.
            this.onResponse = onResponse;
            this.onError = onError;
        }

        /// This method is used as an <see cref="IReferenceCallback"/>
        /// <inheritdoc/>
        public void OnResponse(object response)
        {
            // The cast throws InvalidCastException if the response is not a TResponse. A null
            // response passes the cast only when TResponse is a reference type or a nullable type.
            onResponse?.Invoke(this, (TResponse)response);
        }

        /// This method is used as an <see cref="IReferenceCallback"/>
        /// <inheritdoc/>
        public void OnFailure(Exception reason)
        {
            // The callback passes itself as the first argument so a handler can tell which request
            // failed.
            onError?.Invoke(this, reason);
        }
    }
}
