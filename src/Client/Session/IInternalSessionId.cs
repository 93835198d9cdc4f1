using EvteNex.ClientInterface.Client.Session;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.Session
{
    /// <summary>
    /// A strictly internal interface which facilitates the discovery of the internal
    /// state of a session identification.
    /// </summary>
    internal interface IInternalSessionId : ISessionId
    {
        /// <summary>
        /// Get the server instance encoded into the session id.
        /// </summary>
        long ServerInstance { get; }

        /// <summary>
        /// Get the value of the session id, i.e. the counter recorded by the creating server
        /// for the given server instance.
        /// </summary>
        long Value { get; }
    }
}
