using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// The result of a fetch request.
    /// </summary>
    public interface IFetchResult
    {
        /// <summary>
        /// Gets whether there are more topics in the range than the result holds, because of a
        /// limit on the number of results or on the size of the result.
        /// </summary>
        bool HasMore { get; }

        /// <summary>
        /// Gets the number of topic results.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets whether the result holds no topic.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// Gets the topic results, in the order they were fetched.
        /// </summary>
        IReadOnlyCollection<ITopicResult> Results { get; }
    }
}
