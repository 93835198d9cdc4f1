namespace EvteNex.ClientInterface.Client.Session
{
    /// <summary>
    ///     The parameters supplied by the session error event.
    /// </summary>
    public interface ISessionError
    {
        /// <summary>
        ///     Gets the error message.
        /// </summary>
        string Message { get; }
    }
}
