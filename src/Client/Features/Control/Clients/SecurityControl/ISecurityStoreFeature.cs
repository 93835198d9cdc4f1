namespace EvteNex.ClientInterface.Client.Features.Control.Clients.SecurityControl
{
    using System;

    /// <summary>
    /// A feature that updates a store on the server by sending a command script.
    /// </summary>
    public interface ISecurityStoreFeature : IFeature
    {
        /// <summary>
        /// Sends a command script to update the store. An empty script succeeds at once, without
        /// a request to the server.
        /// </summary>
        /// <param name="commandScript">The command script.</param>
        /// <param name="callback">The callback told of the outcome.</param>
        /// <exception cref="ArgumentNullException"><c>commandScript</c> or <c>callback</c> is <c>null</c>.</exception>
        void UpdateStore(string commandScript, IUpdateStoreCallback callback);

        /// <summary>
        /// Sends a command script to update the store. An empty script succeeds at once, without
        /// a request to the server.
        /// </summary>
        /// <typeparam name="TC">The type of the context.</typeparam>
        /// <param name="commandScript">The command script.</param>
        /// <param name="context">The context passed to the callback.</param>
        /// <param name="callback">The callback told of the outcome.</param>
        /// <exception cref="ArgumentNullException"><c>commandScript</c> or <c>callback</c> is <c>null</c>.</exception>
        void UpdateStore<TC>(string commandScript, TC context, IUpdateStoreContextCallback<TC> callback);
    }
}
