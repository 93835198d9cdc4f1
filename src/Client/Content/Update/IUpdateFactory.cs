using System;

namespace EvteNex.ClientInterface.Client.Content.Update
{
    /// <summary>
    /// A factory of updates, such as <see cref="IContentUpdateFactory"/>.
    /// </summary>
    /// <seealso cref="IUpdateFactories.GetFactory{TF}"/>
    [Obsolete("This is only useful with TopicType.RECORD or TopicType.SINGLE_VALUE topics which are removed. This will be removed in a future release.")]
    public interface IUpdateFactory
    {
    }
}
