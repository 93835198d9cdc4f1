using System.Diagnostics.CodeAnalysis;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.DiffusionCore.Client.Types;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// This interface defines the event stream that receives session events associated with
    /// session event listeners.
    /// </summary>
    public interface ISessionEventStream : Callbacks.IStream
    {
        /// <summary>
        /// The server has generated a session event in response to a client session
        /// being either opened or closed.
        /// </summary>
        /// <param name="sessionEventStreamEvent">the session event stream event.</param>
        void OnSessionEvent(ISessionEventStreamEvent sessionEventStreamEvent);
    }
}
