using System;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// A callback interface which extends ICallback to provide the ability become aware that 
    /// a send operation for a non-confablable message has completed. This is simply a convenience
    /// to create a custom callback without separately providing a context object in which to do
    /// this.
    /// </summary>
    /// <seealso cref="ICallback"/>
    [Obsolete("One-way messaging is deprecated in favor of request-response messaging. This interface will be removed in a future release.")]
    public interface ISendCallback : ICallback
    {
        /// <summary>
        /// Called when the send operation is complete.
        /// </summary>
        void OnComplete();
    }
}
