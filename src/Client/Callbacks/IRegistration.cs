using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Client.Callbacks {
    /// <summary>
    /// A registration of a handler or stream with the server, which is ended by closing it.
    /// </summary>
    public interface IRegistration {
        /// <summary>
        /// Closes the registration.
        /// </summary>
        /// <returns>The task that completes when the registration has been closed.</returns>
        Task<object> CloseAsync();
    }
}
