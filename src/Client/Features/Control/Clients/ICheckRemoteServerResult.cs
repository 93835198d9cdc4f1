/*
 * Result of IRemoteServers.CheckRemoteServerAsync: a connection state paired with a failure
 * message string.
 */
namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    public interface ICheckRemoteServerResult
    {
        RemoteServerConnectionState ConnectionState
        {
            get;
        }

        string FailureMessage
        {
            get;
        }
    }
}
