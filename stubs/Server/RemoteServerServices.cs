// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its remote servers: the definitions it is told, kept by name, listed
// and removed. It has no other servers to connect to and makes no connection for a definition, so it
// reports a known remote server's connection as not in use and an unknown one as missing.
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Features.RemoteServers;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.Services.Definition;

namespace EvteNex.StandIn.Server
{
    public sealed partial class StandInServer
    {
        private readonly object remoteServersGate = new object();
        private readonly List<RemoteServerDefinition> remoteServers = new List<RemoteServerDefinition>();

        private void RegisterRemoteServerServices()
        {
            Handle(StandardServices.CREATE_REMOTE_SERVER, (session, request) =>
            {
                var definition = (RemoteServerDefinition)request;
                lock (remoteServersGate)
                {
                    if (remoteServers.Any(each => each.Name == definition.Name))
                    {
                        throw new ServiceFailure(ErrorReason.REMOTE_SERVER_EXISTS,
                            "A remote server named '" + definition.Name + "' exists");
                    }
                    remoteServers.Add(definition);
                }
                return CreateRemoteServerResult.Success(RemoteServer.Create(definition));
            });
            Handle(StandardServices.LIST_REMOTE_SERVERS, (session, request) =>
            {
                lock (remoteServersGate)
                {
                    return new ListRemoteServersResult(
                        remoteServers.Select(definition => (IRemoteServer)RemoteServer.Create(definition)).ToList());
                }
            });
            Handle(StandardServices.CHECK_REMOTE_SERVER, (session, request) =>
            {
                lock (remoteServersGate)
                {
                    var known = remoteServers.Any(each => each.Name == (string)request);
                    return new CheckRemoteServerResult(
                        known ? RemoteServerConnectionState.INACTIVE : RemoteServerConnectionState.MISSING, string.Empty);
                }
            });
            Handle(StandardServices.REMOVE_REMOTE_SERVER, (session, request) =>
            {
                lock (remoteServersGate)
                {
                    remoteServers.RemoveAll(each => each.Name == (string)request);
                }
                return null;
            });
        }
    }
}
