/*
 * Wraps a list of remote servers returned by a listing command and carries it over the wire.
 * ListRemoteServersResultSerializer writes the list through the injected RemoteServerSerialiser,
 * one element at a time, and reads it back into a new result. Equality and hashing depend on the
 * servers in list order, so two results match only when they hold equal servers in the same
 * sequence.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Class holding the remote servers that were created.
    /// </summary>
    internal sealed class ListRemoteServersResult
    {
        /// <summary>
        /// Holds a private copy of the list passed to the constructor; the server objects
        /// themselves are shared, not copied.
        /// </summary>
        private readonly List<IRemoteServer> servers;

        /// <summary>
        /// Create list of remote servers.
        /// </summary>
        public ListRemoteServersResult(List<IRemoteServer> servers)
        {
            // Because of the copy, later changes to the caller's list do not show here; a null
            // argument makes the List constructor throw ArgumentNullException.
            this.servers = new List<IRemoteServer>(servers);
        }

        /// <summary>
        /// Get the list of remote servers
        /// </summary>
        /// <returns>list of remote servers</returns>
        public List<IRemoteServer> GetServers()
        {
            // Returns the stored list itself, so a caller that adds or removes items changes this
            // result and its hash code.
            return servers;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            if (obj is null)
            {
                return false;
            }
            if (GetType() != obj.GetType())
            {
                return false;
            }

            var other = (ListRemoteServersResult)obj;
            // The comparison is order-sensitive: [a, b] and [b, a] are not equal.
            return servers.SequenceEqual(other.servers);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return EvteNex.HashCode.GetValueHashCode(servers);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            var names = new List<string>();
            foreach (var server in servers)
            {
                // Only names appear in the text, so two results whose servers share names but
                // differ in other settings print alike.
                names.Add(server.Name);
            }
            return "ListRemoteServersResult [Servers=[" +
                string.Join(", ", names) +
                "]]";
        }
    }

    /// <summary>
    /// Serializer for <see cref="ListRemoteServersResult"/>.
    /// </summary>
    internal sealed class ListRemoteServersResultSerializer : AbstractSerializer<ListRemoteServersResult>
    {
        private readonly RemoteServerSerialiser remoteServerSerialiser;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ListRemoteServersResultSerializer(RemoteServerSerialiser remoteServerSerialiser)
        {
            this.remoteServerSerialiser = remoteServerSerialiser;
        }

        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        public override void Write(Stream output, ListRemoteServersResult value)
        {
            // Elements are written through the injected serializer in list order.
            WriteReadonlyCollection(output, remoteServerSerialiser, value.GetServers());
        }

        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        protected override ListRemoteServersResult ReadUnchecked(Stream input)
        {
            // ReadList yields a new list, and the constructor copies it again.
            return new ListRemoteServersResult(ReadList(input, remoteServerSerialiser));
        }
    }
}
