/*
 * Base for services that take one request type. OnRequest casts the untyped request to TRequest
 * and passes it to the subclass's OnSafeRequest. A NoSuchConversationException is caught and
 * answered on the callback as COMMUNICATION_FAILURE.
 */
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Services
{
    internal abstract class Service<TRequest> : IService
    {
        /// <inheritdoc/>
        public void OnRequest(IInternalSession session, object request, IServiceCallback callback)
        {
            try
            {
                // A request of the wrong type raises InvalidCastException, which is not caught
                // here.
                OnSafeRequest(session, (TRequest)request, callback);
            }
            catch (NoSuchConversationException e)
            {
                callback.Fail(ErrorReason.COMMUNICATION_FAILURE, e.Message);
            }
        }

        protected abstract void OnSafeRequest(IInternalSession session, TRequest request, IServiceCallback callback);
    }
}
