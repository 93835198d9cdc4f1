using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// Each operation has a pair of overloads, with and without a CancellationToken.
    /// </summary>
    public interface ITopicViews : IFeature
    {
        /// <summary>
        /// This method creates a topic view for a given name.
        /// </summary>
        /// <param name="name">the name of the view.</param>
        /// <param name="specification">the specification.</param>
        /// <returns><see cref="ITopicView"/></returns>
        Task<ITopicView> CreateTopicViewAsync(string name, string specification);

        Task<ITopicView> CreateTopicViewAsync(string name, string specification, CancellationToken cancellationToken);

        /// <summary>
        /// This method returns a collection of all <see cref="ITopicView"/>s.
        /// </summary>
        /// <returns>all <see cref="ITopicView"/>s or empty if none can be retrieved.</returns>
        Task<IReadOnlyCollection<ITopicView>> ListTopicViewsAsync();

        /// <summary>
        /// Per the summary above, an empty collection is returned when no view can be retrieved.
        /// </summary>
        Task<IReadOnlyCollection<ITopicView>> ListTopicViewsAsync(CancellationToken cancellationToken);

        /// <summary>
        /// This method retrieves a given <see cref="ITopicView"/> for a <paramref name="name"/>.
        /// </summary>
        /// <param name="name">the name.</param>
        /// <returns><see cref="ITopicView"/> for a <paramref name="name"/></returns>
        Task<ITopicView> GetTopicViewAsync(string name);

        /// <summary>
        /// Views are looked up by the same name used in CreateTopicViewAsync and
        /// RemoveTopicViewAsync.
        /// </summary>
        Task<ITopicView> GetTopicViewAsync(string name, CancellationToken cancellationToken);

        /// <summary>
        /// This method removes a topic view.
        /// </summary>
        /// <param name="name">the name of the view.</param>
        Task<object> RemoveTopicViewAsync(string name);

        Task<object> RemoveTopicViewAsync(string name, CancellationToken cancellationToken);
    }
}
