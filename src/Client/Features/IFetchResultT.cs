using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// The result of a fetch request, with topic values read as <typeparamref name="TValue"/>.
    /// </summary>
    /// <typeparam name="TValue">The type of the topic values.</typeparam>
    public interface IFetchResult<TValue> : IFetchResult
    {
        /// <summary>
        /// Gets the topic results, in the order they were fetched.
        /// </summary>
        new IReadOnlyCollection<ITopicResult<TValue>> Results { get; }
    }
}
