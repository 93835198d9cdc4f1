using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// Stream bound to one topic path, obtained through IUpdateStreamBuilder.Build. Per the
    /// SetAsync docs, its last known value is used when no downstream value is available.
    /// </summary>
    public interface IUpdateStream<TValue>
    {
        TValue Value { get; }

        /// <summary>
        ///     This method validates that the new topic configured in the builder can be
        ///     created at the server. It is worth noting that validate will never create a topic.
        /// </summary>
        /// <returns>
        ///     {@link #VALIDATION_RESULT_NEW_TOPIC_EXISTS} if this stream was configured to use a topic
        ///     specification of {@link PublishMode#EXCLUSIVE EXCLUSIVE} and the topic already exists.
        ///     Otherwise the {@link #TopicCreationResult} with which the topic would be created if this
        ///     update stream can successfully create a new topic using the configuration.
        ///     <para>
        ///         Validate can also be used to
        ///         validate that the update stream is valid given the server
        ///         configuration. For example, an update stream attempting to
        ///         create a topic with the
        ///         {@link PublishMode#UNSUBSCRIBED UNSUBSCRIBED} (previously
        ///         {@code MASTER}) topic type will fail to create the topic
        ///         since, in the absence of a master server, this action is not
        ///         permitted. In any attempt to create a topic where the server
        ///         configuration is a barrier to creating the topic this method
        ///         will fail with an exception
        ///     </para>
        /// </returns>
        Task<TopicCreationResult> ValidateAsync();

        /// <summary>
        /// Same as ValidateAsync above, with cancellation. Per its docs, validation never creates
        /// the topic.
        /// </summary>
        Task<TopicCreationResult> ValidateAsync(CancellationToken cancellationToken);

        /// <summary>
        /// <p>
        /// This method asynchronously sets the topic value to the supplied
        /// {@link TValue}. If the update was stalled due to the absence of a
        /// external value downstream for any reason, the last value known to this
        /// {@link IUpdateStream} will be used as the external value.</p>
        /// <p>  This method is also subject to the last constraint or value set on this update stream (<seealso cref="IUpdateStreamBuilder"/>).</p>
        /// </summary>
        /// <param name="value">the value.</param>
        /// <returns><see cref="TopicCreationResult"/>.</returns>
        Task<TopicCreationResult> SetAsync(TValue value);

        /// <summary>
        ///  The value to set on the Topic.
        /// </summary>
        /// <param name="value">the value.</param>
        /// <param name="cancellationToken">the token</param>
        /// <returns><see cref="TopicCreationResult"/></returns>
        Task<TopicCreationResult> SetAsync(TValue value, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Every setter returns the builder so calls chain. Per the SetAsync docs, streams are subject
    /// to the constraint set here.
    /// </summary>
    public interface IUpdateStreamBuilder
    {
        IUpdateStreamBuilder Specification(ITopicSpecification topicSpecification);

        IUpdateStreamBuilder Constraint(IUpdateConstraint updateConstraint);

        IUpdateStreamBuilder SuppressDeltas(bool suppressDeltas);

        IUpdateStreamBuilder Reset();

        IUpdateStream<TValue> Build<TValue>(string path);

        /// <summary>
        /// Supplying a RetryStrategy yields an IRecoverableUpdateStream rather than a plain
        /// IUpdateStream.
        /// </summary>
        IRecoverableUpdateStream<TValue> Build<TValue>(string path, RetryStrategy strategy);
    }

    /// <summary>
    /// Backed by byte with CREATED = 0, so default(TopicCreationResult) reads as CREATED.
    /// </summary>
    public enum TopicCreationResult : byte
    {
        /**
         * Topic was created.
         */
        CREATED = 0,

        /**
         * Topic already exists.
         */
        EXISTS = 1
    }
}
