using System;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.V4StackClient.Session;
using ClientTypes = EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Client.Internal.Services
{
    /// <summary>
    /// A mixin interface which can be implemented by an updater implementation.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal interface ICancellableUpdater : ITopicUpdater, ICancellable
    {
        /// <returns><tt>true</tt> if the updater has been closed.</returns>
        bool IsClosed { get; }
    }
}
