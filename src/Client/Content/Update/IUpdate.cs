using System;

namespace EvteNex.ClientInterface.Client.Content.Update
{
    /// <summary>
    /// An update to apply to a topic, as made by an update factory.
    /// </summary>
    /// <seealso cref="IContentUpdateFactory"/>
    [Obsolete("This is only useful with TopicType.RECORD or TopicType.SINGLE_VALUE topics which are removed. This will be removed in a future release.")]
    public interface IUpdate
    {
    }
}
