namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    using System;

    using EvteNex.ClientInterface.Client.Features;

    /// <summary>
    /// A contextualized completion callback for a client operation.
    /// </summary>
    /// <typeparam name="TContext">
    /// The type of the user-specified context object.
    /// </typeparam>
    [Obsolete( "Methods that use contextual callbacks are deprecated and will be removed in a future release.Use a Task instead.", false )]
    public interface IClientContextCallback<in TContext> : IContextCallback<TContext>
    {
        /// <summary>
        /// Called when the operation succeeds.
        /// </summary>
        /// <param name="context">The user-specified context object.</param>
        void OnComplete(TContext context);
    }
}
