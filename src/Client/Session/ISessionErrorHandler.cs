namespace EvteNex.ClientInterface.Client.Session
{
    /// <summary>
    /// A feature which permits a reactive handler to be provided to deal with errors associated with the session.
    /// Failure to register such a feature will result in most errors causing the session to close.
    /// </summary>
    /// <seealso cref="IFeature"/>
    public interface ISessionErrorHandler
    {
        /// <summary>
        /// Called by the framework when an error occoured.
        /// </summary>
        /// <param name="error">The session error.</param>
        void NotifyError(ISessionError error);
    }
}
