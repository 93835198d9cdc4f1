using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// A handler that is registered with the server, passed to the handler once it becomes active.
    /// </summary>
    public interface IRegisteredHandler
    {
        /// <summary>
        /// Closes the handler, which ends its registration with the server.
        /// </summary>
        /// <returns>The task that completes when the handler has been closed.</returns>
        Task<object> CloseAsync();
    }
}
