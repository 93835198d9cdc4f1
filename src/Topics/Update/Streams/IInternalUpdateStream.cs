using System;
using EvteNex.ClientInterface.Client.Features;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    /// <summary>
    /// A state of an update stream. The update stream hands each call to its current state, and
    /// a state replaces itself with the next one when a request completes or fails.
    /// </summary>
    /// <typeparam name="TValue">The type of the topic values.</typeparam>
    internal interface IInternalUpdateStream<TValue> : IUpdateStream<TValue>
    {
        /// <summary>
        /// Called when a validate request failed.
        /// </summary>
        /// <param name="exception">The failure.</param>
        void OnValidateFailed(Exception exception);

        /// <summary>
        /// Called when a validate request completed.
        /// </summary>
        /// <param name="response">The response of the server.</param>
        void OnValidateCompleted(CreateUpdateStreamResponse response);

        /// <summary>
        /// Called when a set request failed.
        /// </summary>
        /// <param name="exception">The failure.</param>
        void OnSetFailed(Exception exception);

        /// <summary>
        /// Called when a set request completed.
        /// </summary>
        /// <param name="response">The response of the server.</param>
        void OnSetCompleted(CreateUpdateStreamResponse response);
    }
}
