using System;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Details
{
    /// <summary>
    /// Details relating to a single session
    /// </summary>
    /// <seealso cref="Authentication.IAuthenticationHandler"/>
    [Obsolete("ISessionDetails is only used by the IAuthenticationHandler interface which is also deprecated. This interface will be removed in a future release.")]
    public interface ISessionDetails
    {
        /// <returns>
        /// The details currently available.
        /// </returns>
        List<DetailType> AvailableDetails { get; }

        /// <returns>The client summary attributes</returns>
        IClientSummary Summary { get; }

        /// <returns>The client location attributes</returns>
        IClientLocation Location { get; }

        /// <returns>The name of the connector by which the client is currently connected.
        /// Usually this can be named directly to route back to a client. It is absent if
        /// the name cannot be determined.</returns>
        string ConnectorName { get; }

        /// <returns>The name of the server to which the client is connected or absent if the
        /// name cannot be determined.</returns>
        string ServerName { get; }
    }
}
