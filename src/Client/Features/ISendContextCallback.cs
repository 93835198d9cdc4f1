using System;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// A callback interface which extends ICallback to provide a context setting to enable
    /// a higher level operation to be placed in context.
    /// </summary>
    /// <typeparam name="TC">The type of context information used.</typeparam>
    /// <seealso cref="ICallback"/>
    [Obsolete("One-way messaging is deprecated in favor of request-response messaging. This interface will be removed in a future release.")]
    public interface ISendContextCallback<in TC> : IContextCallback<TC>
    {
        /// <summary>
        /// Called when send operation has been completed.
        /// </summary>
        /// <param name="context">The context associted with the send operation.</param>
        void OnComplete(TC context);
    }
}
