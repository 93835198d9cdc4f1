using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;

namespace EvteNex.ClientInterface.Client.Features.Impl
{
    /// <summary>
    /// Registers topics to be removed when the session closes.
    /// </summary>
    internal interface ISessionWillRegistration
    {
        /// <param name="topicPath">The path of the topics to remove.</param>
        /// <param name="cancellationToken">The cancellation token for the operation.</param>
        /// <returns>The task completing with the registration.</returns>
        Task<IRegistration> RegisterRemoveTopicsAsync(string topicPath, CancellationToken cancellationToken);

        /// <param name="topicPath">The path of the topics to remove.</param>
        /// <param name="registrationHandler">The handler notified of the registration.</param>
        void RegisterRemoveTopics(string topicPath, EvteNex.ClientInterface.Client.Callbacks.ITopicTreeHandler registrationHandler);
    }
}
