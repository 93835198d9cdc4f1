using System;

namespace EvteNex.ClientInterface.Client.Topics
{
    /// <summary>
    /// Builder of the details of a stateless topic. The builder is also the attributes of the
    /// details it builds.
    /// </summary>
    [Obsolete("The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.")]
    public interface IStatelessTopicDetailsBuilder
        : ITopicDetailsBuilder<IStatelessTopicDetailsBuilder, IStatelessTopicDetails>, IStatelessTopicDetailsAttributes
    {
    }
}
