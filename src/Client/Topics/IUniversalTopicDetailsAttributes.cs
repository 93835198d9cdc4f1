using System;

namespace EvteNex.ClientInterface.Client.Topics
{
    /// <summary>
    /// The attributes of a universal topic: only the attributes every topic has.
    /// </summary>
    [Obsolete("The use of Topic details is being phased out in favor of Topic specification. This will be removed in a future release.")]
    public interface IUniversalTopicDetailsAttributes : ITopicDetailsAttributes
    {
    }
}
