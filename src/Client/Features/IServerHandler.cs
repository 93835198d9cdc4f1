using System;
using EvteNex.ClientInterface.Client.Callbacks;

namespace EvteNex.ClientInterface.Client.Features
{
#pragma warning disable CS0618 // Type or member is obsolete
    [Obsolete("This interface is only used by deprecated methods and will beremoved in a future release.")]
    public interface IServerHandler
    {
        /// <summary>
        /// Receives the IRegisteredHandler for this handler once it becomes active.
        /// </summary>
        void OnActive(IRegisteredHandler registeredHandler);

        void OnClose();
    }
#pragma warning restore CS0618 // Type or member is obsolete
}
