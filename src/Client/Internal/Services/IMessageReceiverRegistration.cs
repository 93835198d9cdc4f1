using System;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Client.Internal.Services
{  
    /// <summary>
    /// An feature which can be implemented by a feature to permit a message receiver
    /// to be registered.
    /// </summary>
    /// <seealso cref="IFeature"/>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal interface IMessageReceiverRegistration
    {
        /// <param name="topicPath">The topic path to which the receiver must respond.</param>
        /// <param name="receiver">The receiver of the message.</param>
        /// <param name="sessionProperties">The names of any session properties to be forwarded
        /// to the receiver with each message.</param>
        /// <exception cref="ClientOperationException"/>
        void RegisterMessageReceiver(string topicPath
            , IMessageHandler receiver
            , List<String> sessionProperties);
    }
}
