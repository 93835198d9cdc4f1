namespace EvteNex.ClientInterface.Client.Callbacks {

    /// <summary>
    /// Callback interface with an associated context. The context given when the operation was
    /// requested is passed back to every call of the callback.
    /// </summary>
    /// <typeparam name="TContext">The type of object used as a context.</typeparam>
    /// <seealso cref="DefaultContextCallback{TContext}"/>
    public interface IContextCallback<in TContext> {

        /// <summary>
        /// Called when an error occurred for the operation.
        /// </summary>
        /// <param name="context">The user-specified context object.</param>
        /// <param name="errorReason">The reason of the error.</param>
        void OnError(TContext context, ErrorReason errorReason);
    }
}
