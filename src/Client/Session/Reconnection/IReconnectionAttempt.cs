namespace EvteNex.ClientInterface.Client.Session.Reconnection
{
    /// <summary>
    /// An attempt to reconnect.
    /// </summary>
    public interface IReconnectionAttempt
    {
        /// <summary>
        /// Start reconnection.
        /// </summary>
        void Start();

        /// <summary>
        /// Abort reconnection attempt.
        /// </summary>
        void Abort();
    }
}
