using System;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// A callback interface which extends  ICallback to provide a context setting to enable
    /// a higher level operation to be placed in context.
    /// </summary>
    /// <typeparam name="TContext">The type of context information used.</typeparam>
    /// <seealso cref="ICallback"/>
    [Obsolete("Will be removed in a future release.")]
    public interface IContextStream<in TContext> : IContextCallback<TContext>
    {
        /// <summary>
        /// Called when the stream is closed.
        /// </summary>
        /// <param name="context">The contextual information for the the stream close.</param>
        void OnClose(TContext context);
    }
}
