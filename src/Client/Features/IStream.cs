using System;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// A callback interface which extends ICallback to provide stream management facilities.
    /// </summary>
    /// <seealso cref="ICallback"/>
    [Obsolete("Will be removed in a future release.")]
    public interface IStream : ICallback
    {
        /// <summary>
        /// Called when the stream is closed.
        /// </summary>
        void OnClose();
    }
}
