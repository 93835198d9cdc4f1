using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Session;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// The context of a single topic request.
    /// </summary>
    public interface IRequestContext
    {
        /// <summary>
        /// Gets the session identity of the initiator of the request.
        /// </summary>
        ISessionId SessionId { get; }

        /// <summary>
        /// Gets the path to which this request was sent.
        /// </summary>
        string Path { get; }

        /// <summary>
        /// Gets an unmodifiable view of the requested session properties of the initiator of the request.
        /// </summary>
        IReadOnlyDictionary<string, string> SessionProperties { get; }
    }
}
