namespace EvteNex.ClientInterface.Client.Callbacks {

    /// <summary>
    /// Callback interface. A callback is told through <see cref="OnError(ErrorReason)"/> when the
    /// operation or registration it belongs to fails.
    /// </summary>
    /// <seealso cref="DefaultCallback"/>
    public interface ICallback {

        /// <summary>
        /// Called when an error occurred for the operation or registration.
        /// </summary>
        /// <param name="errorReason">The reason of the error.</param>
        void OnError(ErrorReason errorReason);
    }
}
