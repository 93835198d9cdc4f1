namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// This class encapsulates the definition of a Secondary Initiator remote server.
    /// </summary>
    public interface ISecondaryInitiator : ISecondaryServer
    {
        /// <summary>
        /// Gets the server URL.
        /// </summary>
        /// <returns>the server URL that will be connected to.</returns>
        string ServerUrl { get; }
    }
}
