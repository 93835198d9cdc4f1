using System.Collections.Generic;
using System.Net.Security;
using EvteNex.ClientInterface.Client.Internal.Routing;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.V4StackClient.Session;
using EvteNex.DiffusionCore.Client.Types;

namespace EvteNex.ClientInterface.Client.Session
{
    /// <summary>
    /// A factory for creating instances of IInternalSession.
    /// </summary>
    internal interface IInternalSessionFactory
    {
        /// <summary>
        /// Create an internal session.
        /// </summary>
        /// <param name="url">The url.</param>
        /// <param name="principal">The principal.</param>
        /// <param name="credentials">The credentials.</param>
        /// <param name="sessionAttributes">The session attributes.</param>
        /// <param name="serviceRegistry">The service registry.</param>
        /// <param name="topicRouting">The topic router.</param>
        /// <param name="proposedProperties">A dictionary of proposed properties.</param>
        /// <param name="remoteCertificateValidationCallback">The certification callback function.</param>
        /// <returns>An instance of IInternalSession.</returns>
        IInternalSession Create(
            string url,
            string principal,
            ICredentials credentials,
            ISessionAttributes sessionAttributes,
            IServiceRegistry serviceRegistry,
            ITopicRouting topicRouting,
            IReadOnlyDictionary<string, string> proposedProperties,
            RemoteCertificateValidationCallback remoteCertificateValidationCallback = null);
    }
}
