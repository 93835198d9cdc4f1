/*
 * Wraps a delegate as an IService, passing each session, request and callback straight through.
 * With a null delegate, OnRequest does nothing and the callback is not touched.
 */
using System;
using EvteNex.ClientInterface.V4StackClient.Session;

namespace EvteNex.ClientInterface.Services
{
    internal sealed class Service : IService
    {
        private readonly Action<IInternalSession, object, IServiceCallback> onRequestAction;

        public Service(Action<IInternalSession, object, IServiceCallback> onRequestAction)
        {
            this.onRequestAction = onRequestAction;
        }

        /// <inheritdoc/>
        public void OnRequest(IInternalSession session, object request, IServiceCallback callback)
        {
            onRequestAction?.Invoke(session, request, callback);
        }
    }
}
