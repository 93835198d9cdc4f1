/*
 * Bundles the principal, credentials and properties for a connection request; as a readonly ref
 * struct it stays on the stack and cannot be boxed or stored in a class field.
 */
using System.Collections.Generic;
using EvteNex.DiffusionCore.Client.Types;

namespace EvteNex.ClientInterface.Connection
{
    readonly ref struct ConnectionRequest
    {
        public string Principal { get; }
        public ICredentials Credentials { get; }
        public IReadOnlyDictionary<string, string> Properties { get; }

        public ConnectionRequest(string principal, ICredentials credentials, IReadOnlyDictionary<string, string> properties)
        {
            Principal = principal;
            Credentials = credentials;
            Properties = properties;
        }
    }
}
