namespace EvteNex.ClientInterface.Client.Callbacks {

    /// <summary>
    /// Handler registered with the server to receive callbacks for operations.
    /// </summary>
    /// <seealso cref="DefaultServerHandler"/>
    public interface IServerHandler : ICallback {

        /// <summary>
        /// Called when the handler has been registered with the server.
        /// </summary>
        /// <param name="registration">The registration, which can be used to close the handler.</param>
        void OnRegistered(IRegistration registration);

        /// <summary>
        /// Called when the handler has been closed.
        /// </summary>
        void OnClose();
    }
}
