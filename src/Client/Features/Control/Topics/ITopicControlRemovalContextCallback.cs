namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    using System;

    using EvteNex.ClientInterface.Client.Callbacks;

    /// <summary>
    /// A contextualized callback for removing topics.
    /// </summary>
    /// <typeparam name="TContext">
    /// The type of the user-specified context.
    /// </typeparam>
    [Obsolete( "Methods that use contextual callbacks are deprecated and will be removed in a future release.Use a Task instead.", false )]
    public interface ITopicControlRemovalContextCallback<in TContext> : IContextCallback<TContext>
    {
        /// <summary>
        /// Called when topics have been successfully removed.
        /// </summary>
        /// <param name="context">The user-specified context object.</param>
        void OnTopicsRemoved(TContext context);
    }
}
