using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace EvteNex.ClientInterface.Client.Types
{

    /// <summary>
    /// A context in which information pertaining to the receipt of a message is provided.
    /// </summary>
    [Obsolete("One-way messaging is deprecated in favor of request-response messaging. This interface will be removed in a future release.")]
    public interface IReceiveContext
    {
        /// <returns> any header list supplied on operation.</returns>
        ReadOnlyCollection<String> HeadersList { get; }

        /// <returns> session properties associated with the message or empty.</returns>
        Dictionary<String, String> SessionProperties { get; }
    }
}
