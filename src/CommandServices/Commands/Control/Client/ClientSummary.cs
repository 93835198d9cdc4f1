/*
 * Value object for a client summary: principal, client type and transport type, each set once in
 * the constructor. Equality and hashing use all three fields, and ToString gives a one-line form.
 */
using System;
using System.Text;
using EvteNex.ClientInterface.Client.Details;
using EvteNex.DiffusionCore;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// INTERNAL: Will be removed in a future release.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal sealed class ClientSummary : IClientSummary
    {
        public string Principal { get; private set; }
        public TransportType TransportType { get; private set; }
        public ClientType ClientType { get; private set; }

        public ClientSummary(string principal, ClientType clientType, TransportType transportType)
        {
            Principal = principal;
            ClientType = clientType;
            TransportType = transportType;
        }

        private bool Equals(ClientSummary other)
        {
            return string.Equals(Principal, other.Principal) 
                && Equals(TransportType, other.TransportType) 
                && Equals(ClientType, other.ClientType);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Compares runtime types. Because the class is sealed, only another ClientSummary can
            // be equal.
            return obj.GetType() == GetType() && Equals((ClientSummary)obj);
        }

        public override int GetHashCode()
        {
            // Hashes the same three fields that Equals compares, so equal summaries hash alike.
            return HashCode.Combine(Principal.GetHashCode(), TransportType.GetHashCode(), ClientType.GetHashCode());
        }

        public override string ToString()
        {
            // Lists client type before transport, for example "Principal=user1, Type=<client
            // type>, Transport=<transport>".
            return new StringBuilder().AppendFormat("Principal={0}, Type={1}, Transport={2}", Principal, ClientType, TransportType).ToString();
        }
    }
}
