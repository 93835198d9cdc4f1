// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for the stores the server keeps for the whole system, which any session
// may put to and read back: the metric collectors and alerts, the remote server definitions and the
// branch mapping tables of the session trees. Each store is in a file of its own.
namespace EvteNex.StandIn.Server
{
    public sealed partial class StandInServer
    {
        partial void RegisterStoreServices()
        {
            RegisterMetricsServices();
            RegisterRemoteServerServices();
            RegisterSessionTreeServices();
        }
    }
}
