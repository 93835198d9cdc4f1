// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for the services a session asks about itself: its own properties and
// the user ping.
using System.Collections.Generic;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.Services.Commands.Ping;
using EvteNex.ClientInterface.Services.Definition;

namespace EvteNex.StandIn.Server
{
    public sealed partial class StandInServer
    {
        private void RegisterSessionServices()
        {
            Handle(StandardServices.GET_OWN_SESSION_PROPERTIES, (session, request) =>
                GetSessionPropertiesResult.CreateResult(new Dictionary<string, string>(session.Properties)));
            Handle(StandardServices.USER_PING, (session, request) => PingResponse.INSTANCE);
        }
    }
}
