using System;
using EvteNex.DiffusionCore;

namespace EvteNex.ClientInterface.Client.Details
{
    /// <summary>
    /// Summary of client details.  Attributes may or may not be present depending on the
    /// technology supplying them. Generally the transport and client type are indicative of
    /// the implementation supplying client connections.
    /// </summary>
    /// <seealso cref="ISessionDetails"/>
    /// <seealso cref="ISessionDetailsSource"/>
    [Obsolete("IClientSummary is only used by the ISessionDetails interface which is also deprecated. This interface will be removed in a future release.")]
    public interface IClientSummary
    {
        /// <returns>The name under which the client is authenticated.</returns>
        string Principal { get; }

        /// <returns>The transport type over which the client is connected.</returns>
        TransportType TransportType { get; }

        /// <returns>The type of the client.</returns>
        ClientType ClientType { get; }
    }
}
