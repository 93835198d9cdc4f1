/*
 * Holds a V4Credentials and a ServerDetails pair, both set once in the constructor and exposed
 * read-only through IConnectionDetails.
 */
using EvteNex.DiffusionCore.Connection.Interfaces;

namespace EvteNex.DiffusionCore.Connection.Connectors.Connection
{
    internal sealed class ConnectionDetails : IConnectionDetails
    {
        public ConnectionDetails(V4Credentials credentials, ServerDetails details)
        {
            Credentials = credentials;
            ServerDetails = details;
        }

        public V4Credentials Credentials { get; }

        public ServerDetails ServerDetails { get; }
    }
}
