using System;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;

namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// The feature that allows a session to add and remove topics and to handle notifications of
    /// missing topics.
    /// </summary>
    public interface ITopicControl : IFeature
    {
        /// <summary>
        /// Adds a topic of the given type, with default properties.
        /// </summary>
        /// <param name="topicPath">The path of the topic to add.</param>
        /// <param name="topicType">The type of the topic.</param>
        /// <returns>A task with the result: the topic was created, or a matching topic already exists.</returns>
        /// <exception cref="ArgumentNullException"><c>topicPath</c> is <c>null</c>.</exception>
        Task<AddTopicResult> AddTopicAsync(string topicPath, TopicType topicType);

        /// <summary>
        /// Adds a topic of the given type, with default properties.
        /// </summary>
        /// <param name="topicPath">The path of the topic to add.</param>
        /// <param name="topicType">The type of the topic.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task with the result: the topic was created, or a matching topic already exists.</returns>
        /// <exception cref="ArgumentNullException"><c>topicPath</c> is <c>null</c>.</exception>
        Task<AddTopicResult> AddTopicAsync(string topicPath, TopicType topicType, CancellationToken cancellationToken);

        /// <summary>
        /// Adds a topic with the given specification.
        /// </summary>
        /// <param name="topicPath">The path of the topic to add.</param>
        /// <param name="specification">The topic specification.</param>
        /// <returns>A task with the result: the topic was created, or a matching topic already exists.</returns>
        /// <exception cref="ArgumentNullException"><c>topicPath</c> or <c>specification</c> is <c>null</c>.</exception>
        Task<AddTopicResult> AddTopicAsync(string topicPath, ITopicSpecification specification);

        /// <summary>
        /// Adds a topic with the given specification.
        /// </summary>
        /// <param name="topicPath">The path of the topic to add.</param>
        /// <param name="specification">The topic specification.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task with the result: the topic was created, or a matching topic already exists.</returns>
        /// <exception cref="ArgumentNullException"><c>topicPath</c> or <c>specification</c> is <c>null</c>.</exception>
        Task<AddTopicResult> AddTopicAsync(
            string topicPath, ITopicSpecification specification, CancellationToken cancellationToken);

        /// <summary>
        /// Removes the topics selected by a topic selector expression.
        /// </summary>
        /// <param name="topicSelector">The topic selector expression.</param>
        /// <returns>A task with the result, which tells how many topics were removed.</returns>
        /// <exception cref="ArgumentNullException"><c>topicSelector</c> is <c>null</c>.</exception>
        Task<ITopicRemovalResult> RemoveTopicsAsync(string topicSelector);

        /// <summary>
        /// Removes the topics selected by a topic selector expression.
        /// </summary>
        /// <param name="topicSelector">The topic selector expression.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task with the result, which tells how many topics were removed.</returns>
        /// <exception cref="ArgumentNullException"><c>topicSelector</c> is <c>null</c>.</exception>
        Task<ITopicRemovalResult> RemoveTopicsAsync(string topicSelector, CancellationToken cancellationToken);

        /// <summary>
        /// Removes the topics selected by a topic selector.
        /// </summary>
        /// <param name="topicSelector">The topic selector.</param>
        /// <returns>A task with the result, which tells how many topics were removed.</returns>
        /// <exception cref="ArgumentNullException"><c>topicSelector</c> is <c>null</c>.</exception>
        [Obsolete("INTERNAL: Will be removed in a future release.")]
        Task<ITopicRemovalResult> RemoveTopicsAsync(ITopicSelector topicSelector);

        /// <summary>
        /// Removes the topics selected by a topic selector.
        /// </summary>
        /// <param name="topicSelector">The topic selector.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task with the result, which tells how many topics were removed.</returns>
        /// <exception cref="ArgumentNullException"><c>topicSelector</c> is <c>null</c>.</exception>
        [Obsolete("INTERNAL: Will be removed in a future release.")]
        Task<ITopicRemovalResult> RemoveTopicsAsync(ITopicSelector topicSelector, CancellationToken cancellationToken);

        /// <summary>
        /// Registers a stream that is notified when a session uses a missing topic at or below a path.
        /// </summary>
        /// <param name="topicPath">The path below which missing topics are notified.</param>
        /// <param name="stream">The stream that receives the notifications.</param>
        /// <returns>A task with the registration, which can be used to close the stream.</returns>
        /// <exception cref="ArgumentNullException"><c>topicPath</c> or <c>stream</c> is <c>null</c>.</exception>
        Task<IRegistration> AddMissingTopicHandlerAsync(string topicPath, IMissingTopicNotificationStream stream);

        /// <summary>
        /// Registers a stream that is notified when a session uses a missing topic at or below a path.
        /// </summary>
        /// <param name="topicPath">The path below which missing topics are notified.</param>
        /// <param name="stream">The stream that receives the notifications.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the current operation.</param>
        /// <returns>A task with the registration, which can be used to close the stream.</returns>
        /// <exception cref="ArgumentNullException"><c>topicPath</c> or <c>stream</c> is <c>null</c>.</exception>
        Task<IRegistration> AddMissingTopicHandlerAsync(
            string topicPath, IMissingTopicNotificationStream stream, CancellationToken cancellationToken);
    }
}
