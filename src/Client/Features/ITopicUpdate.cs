using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Topics.Details;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// Feature for writing topic values. Every operation has one overload without a
    /// CancellationToken and one with it. TValue is chosen by the caller on each call, not fixed by
    /// the interface. The IUpdateConstraint overloads make the write conditional.
    /// IUpdateConstraintFactory builds such conditions from a value comparison, the absence of a
    /// value, the absence of the topic, or a held ISessionLock. SetAsync completes with object.
    /// AddAndSetAsync also takes an ITopicSpecification and completes with a TopicCreationResult,
    /// which is CREATED or EXISTS. The CreateUpdateStream overloads are Obsolete and compile with a
    /// warning. NewUpdateStreamBuilder returns an IUpdateStreamBuilder, which covers the
    /// specification, the constraint and delta suppression. Its Build overload taking a
    /// RetryStrategy returns an IRecoverableUpdateStream instead of a plain IUpdateStream.
    /// ApplyJSONPatchAsync takes the patch as a raw string and completes with an IJSONPatchResult.
    /// </summary>
    public interface ITopicUpdate : IFeature
    {
        /// <summary>
        ///     This is a convenience method, that uses only the set and get methods.
        /// </summary>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="path">the path.</param>
        /// <param name="value">the value to set on the <paramref name="path" /></param>
        /// <returns>object.</returns>
        Task<object> SetAsync<TValue>(string path, TValue value);

        /// <summary>
        ///     This is a convenience method, that uses only the set and get methods.
        /// </summary>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="path">the path.</param>
        /// <param name="value">the value to set on the <paramref name="path" /></param>
        /// <param name="cancellationToken">the token.</param>
        /// <returns>object.</returns>
        Task<object> SetAsync<TValue>(string path, TValue value, CancellationToken cancellationToken);

        /// <summary>
        ///     This is a convenience method, that uses only the set and get methods.
        /// </summary>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="path">the path.</param>
        /// <param name="value">the value to set on the <paramref name="path" /></param>
        /// <param name="constraint">the update constraint.</param>
        /// <returns>object.</returns>
        Task<object> SetAsync<TValue>(string path, TValue value, IUpdateConstraint constraint);

        /// <summary>
        /// This is a convenience method, that uses only the set and get methods.
        /// </summary>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="path">the path</param>
        /// <param name="value">the value to set on the <paramref name="path"/></param>
        /// <param name="constraint">the update constraint.</param>
        /// <param name="cancellationToken">the token</param>
        Task<object> SetAsync<TValue>(string path, TValue value, IUpdateConstraint constraint,
            CancellationToken cancellationToken);

        /// <summary>
        /// This is a convenience method, that uses only the set and get methods.
        /// </summary>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="path">the path</param>
        /// <param name="specification">the specification</param>
        /// <param name="value">the value to set on the <paramref name="path"/></param>
        Task<TopicCreationResult> AddAndSetAsync<TValue>(string path, ITopicSpecification specification, TValue value);

        /// <summary>
        /// This is a convenience method, that uses only the set and get methods.
        /// </summary>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="path">the path</param>
        /// <param name="specification">the specification</param>
        /// <param name="value">the value to set on the <paramref name="path"/></param>
        /// <param name="cancellationToken">the token</param>
        Task<TopicCreationResult> AddAndSetAsync<TValue>(string path, ITopicSpecification specification, TValue value,
            CancellationToken cancellationToken);

        /// <summary>
        /// This is a convenience method, that uses only the set and get methods.
        /// </summary>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="path">the path</param>
        /// <param name="specification">the specification</param>
        /// <param name="value">the value to set on the <paramref name="path"/></param>
        /// <param name="constraint">the update constraint.</param>
        Task<TopicCreationResult> AddAndSetAsync<TValue>(string path, ITopicSpecification specification, TValue value,
            IUpdateConstraint constraint);

        /// <summary>
        /// This is a convenience method, that uses only the set and get methods.
        /// </summary>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="path">the path</param>
        /// <param name="specification">the specification</param>
        /// <param name="value">the value to set on the <paramref name="path"/></param>
        /// <param name="constraint">the update constraint.</param>
        /// <param name="cancellationToken">the token</param>
        Task<TopicCreationResult> AddAndSetAsync<TValue>(string path, ITopicSpecification specification, TValue value,
            IUpdateConstraint constraint, CancellationToken cancellationToken);

        /// <summary>
        /// Creates an update stream for the topic at <paramref name="path"/>.
        /// </summary>
        /// <typeparam name="TValue">the type of the updated topic.</typeparam>
        /// <param name="path">the path</param>
        [System.Obsolete("Deprecated since 6.9. Use NewUpdateSreamBuilder().")]
        IUpdateStream<TValue> CreateUpdateStream<TValue>(string path);

        /// <summary>
        /// Creates an update stream for the topic at <paramref name="path"/>.
        /// </summary>
        /// <typeparam name="TValue">the type of the updated topic.</typeparam>
        /// <param name="path">the path</param>
        /// <param name="constraint">the update constraint.</param>
        [System.Obsolete("Deprecated since 6.9. Use NewUpdateSreamBuilder().")]
        IUpdateStream<TValue> CreateUpdateStream<TValue>(string path, IUpdateConstraint constraint);

        /// <summary>
        /// Creates an update stream for the topic at <paramref name="path"/>.
        /// </summary>
        /// <typeparam name="TValue">the type of the updated topic.</typeparam>
        /// <param name="path">the path</param>
        /// <param name="specification">the specification</param>
        [System.Obsolete("Deprecated since 6.9. Use NewUpdateSreamBuilder().")]
        IUpdateStream<TValue> CreateUpdateStream<TValue>(string path, ITopicSpecification specification);

        /// <summary>
        /// Creates an update stream for the topic at <paramref name="path"/>.
        /// </summary>
        /// <typeparam name="TValue">the type of the updated topic.</typeparam>
        /// <param name="path">the path</param>
        /// <param name="specification">the specification</param>
        /// <param name="constraint">the update constraint.</param>
        [System.Obsolete("Deprecated since 6.9. Use NewUpdateSreamBuilder().")]
        IUpdateStream<TValue> CreateUpdateStream<TValue>(string path, ITopicSpecification specification,
            IUpdateConstraint constraint);

        /// <summary>
        ///     <see cref="IUpdateStreamBuilder" />.
        /// </summary>
        IUpdateStreamBuilder NewUpdateStreamBuilder();

        /// <summary>
        /// Applies a JSON patch to the topic at <paramref name="path"/>.
        /// </summary>
        /// <param name="path">the path</param>
        /// <param name="patch">the JSON patch.</param>
        Task<IJSONPatchResult> ApplyJSONPatchAsync(string path, string patch);

        /// <summary>
        /// Applies a JSON patch to the topic at <paramref name="path"/>.
        /// </summary>
        /// <param name="path">the path</param>
        /// <param name="patch">the JSON patch.</param>
        /// <param name="cancellationToken">the token</param>
        Task<IJSONPatchResult> ApplyJSONPatchAsync(string path, string patch, CancellationToken cancellationToken);

        /// <summary>
        /// Applies a JSON patch to the topic at <paramref name="path"/>.
        /// </summary>
        /// <param name="path">the path</param>
        /// <param name="patch">the JSON patch.</param>
        /// <param name="constraint">the update constraint.</param>
        Task<IJSONPatchResult> ApplyJSONPatchAsync(string path, string patch, IUpdateConstraint constraint);

        /// <summary>
        /// Applies a JSON patch to the topic at <paramref name="path"/>.
        /// </summary>
        /// <param name="path">the path</param>
        /// <param name="patch">the JSON patch.</param>
        /// <param name="constraint">the update constraint.</param>
        /// <param name="cancellationToken">the token</param>
        Task<IJSONPatchResult> ApplyJSONPatchAsync(string path, string patch, IUpdateConstraint constraint,
            CancellationToken cancellationToken);
    }
}
