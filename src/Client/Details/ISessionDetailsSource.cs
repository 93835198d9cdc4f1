using System;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Details
{
    /// <summary>
    /// External access interface to session details, when considered at conversation level. For
    /// example, an extension might have more up-to-date information on session location than a
    /// session interface can hold after this is first determined at authentication and atttempts
    /// to use these facilities in another transaction will typically give inconsistent values.
    /// </summary>
    /// <seealso cref="ISessionDetails"/>
    /// <preliminary/>
    [Obsolete("ISessionDetailsSource is not used anywhere and will be removed in a future release.")]
    public interface ISessionDetailsSource
    {
        /// <returns>The client summary, or null if not available.</returns>
        IClientSummary ClientSummary { get; }

        /// <returns>The client location, or null if not available.</returns>
        IClientLocation ClientLocation { get; }

        /// <returns>The name of the connector by which the client is currently connected.
        /// Usually this can be named directly to route back to a client. It is absent if
        /// the name cannot be determined.</returns>
        string ConnectorName { get; }

        /// <returns>The name of the server to which the client is connected or absent if the
        /// name cannot be determined.</returns>
        string ServerName { get; }

        /// <example>
        /// Where security policies consider roles to indicate trust level, sources of these can
        /// establish 'session properties' through which security may be managed flexibly. This
        /// is not a failsafe mechanism and sources just be trusted to honestly represent the status
        /// of a client. As with sensitive data, session properties are integrity verified and
        /// optionally encrypted so should not be visible outside the server in principle.
        /// </example>
        /// <returns>The rest of the session properties, if available, beyond the above, i.e. only
        /// such session properties as are used externally by applications.</returns>
        IReadOnlyDictionary<string, string> AdditionalSessionProperties { get; }
    }
}
