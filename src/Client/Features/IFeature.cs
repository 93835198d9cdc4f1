using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// The interface shared by all features of a session. A feature is obtained from the
    /// <see cref="ISession"/> it belongs to.
    /// </summary>
    public interface IFeature
    {
        /// <summary>
        /// Gets the session that the feature belongs to.
        /// </summary>
        ISession Session { get; }
    }
}
