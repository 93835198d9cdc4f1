using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features.Control.Topics;

namespace EvteNex.ClientInterface.Client.Internal.Services
{
    /// <summary>
    /// A feature which permits a topic event listener to be registered.
    /// </summary>
    internal interface ITopicEventListenerRegistration
    {
        /// <param name="topicPath">The topic path for which events are required.</param>
        /// <param name="stream">The stream receiving the topic events.</param>
        /// <param name="cancellationToken">The cancellation token for the operation.</param>
        /// <returns>The task completing with the registration.</returns>
        Task<IRegistration> RegisterAsync(string topicPath, ITopicEventStream stream, CancellationToken cancellationToken);

        /// <param name="topicPath">The topic path for which events are required.</param>
        /// <param name="listener">The listener receiving the topic events.</param>
        void Register(string topicPath, ITopicControlTopicEventListener listener);
    }
}
