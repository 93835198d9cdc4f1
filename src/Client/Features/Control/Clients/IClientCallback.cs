namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    using System;

    using EvteNex.ClientInterface.Client.Features;

    /// <summary>
    /// A callback for a client operation.
    /// </summary>
    [Obsolete( "Methods that use callbacks are deprecated and will be removed in a future release.Use a Task instead.", false )]
    public interface IClientCallback : ICallback
    {
        /// <summary>
        /// Called when the operation succeeds.
        /// </summary>
        void OnComplete();
    }
}
