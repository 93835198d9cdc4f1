using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;

namespace EvteNex.ClientInterface.TopicDetails
{
    /// <summary>
    /// Interface which surfaces features not readily accessible on the <see cref="ITopicDetails"/> interface.
    /// </summary>
    internal interface IInternalTopicDetails : ITopicDetails
    {
        /// <summary>
        /// Method used to get the underlying <see cref="ITopicSpecification"/>.
        /// </summary>
        /// <returns>An instance of <see cref="ITopicSpecification"/>.</returns>
        ITopicSpecification TopicSpecification { get; }
    }
}
