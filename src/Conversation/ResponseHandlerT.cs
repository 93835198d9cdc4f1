using System;

namespace EvteNex.ClientInterface.Conversation
{
    /// <summary>
    /// This class implements <see cref="IResponseHandler"/> through several optional
    /// fixed handler functions.
    /// </summary>
    /// <typeparam name="TResponse">A type variable that allows the handler's methods
    /// to take a <code>TResponse</code> instead of an <code>object</code> when the
    /// second argument is cast.</typeparam>
    internal sealed class ResponseHandler<TResponse> : IResponseHandler
    {
        private readonly Action<ConversationId> onOpenAction;

        private readonly Func<ConversationId, TResponse, ResponseResult> onResponseFunc;

        private readonly Action<ConversationId, Exception> onDiscardAction;

        public ResponseHandler(
            Action<ConversationId> onOpenAction,
            Func<ConversationId, TResponse, ResponseResult> onResponseFunc,
            Action<ConversationId, Exception> onDiscardAction)
        {
            this.onOpenAction = onOpenAction;
            this.onResponseFunc = onResponseFunc;
            this.onDiscardAction = onDiscardAction;
        }

        public void OnOpen(ConversationId id)
        {
            onOpenAction?.Invoke(id);
        }

        public ResponseResult OnResponse(ConversationId id, object response)
        {
            // With no response function, each first response counts as Done. A response of the
            // wrong type throws InvalidCastException.
            return onResponseFunc?.Invoke(id, (TResponse)response) ?? ResponseResult.Done;
        }

        public void OnDiscard(ConversationId id, Exception reason)
        {
            onDiscardAction?.Invoke(id, reason);
        }
    }
}
