namespace EvteNex.ClientInterface.Client.Features.Impl
{
    using EvteNex.ClientInterface.Client.Features.Control.Clients;

    /// <summary>
    /// Internal class allowing non-contextualized callbacks to be used with contextualized callbacks.
    /// </summary>
    /// <remarks>
    /// This class is created internally where it is required and does not need to be created by API users.
    /// </remarks>
    internal class ClientContextCallbackAdapter
        : IClientContextCallback<IClientCallback>
    {
        /// <seealso cref="IContextCallback{TContext}.OnDiscard(TContext)"/>
        public void OnDiscard(IClientCallback context)
        {
            // context is the wrapped plain callback and must not be null; a null context throws
            // NullReferenceException here.
            context.OnDiscard();
        }

        /// <seealso cref="IClientContextCallback{TContext}.OnComplete(TContext)"/>
        public void OnComplete(IClientCallback context)
        {
            // Completion is forwarded to the wrapped callback with the context argument dropped.
            context.OnComplete();
        }
    }
}
