using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Session;

namespace EvteNex.ClientInterface.Connection.Identity
{
    /// <summary>
    /// Interface defining the structure of the identity of a session.
    /// </summary>
    internal interface ISessionIdentity
    {
        /// <summary>
        /// Method to convert this implementation specific identity to an <see cref="IInternalSessionId"/> instance. 
        /// </summary>
        /// <returns>Returns a new <see cref="IInternalSessionId"/> instance.</returns>
        IInternalSessionId ToSessionId();
    }
}
