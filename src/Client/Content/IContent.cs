using System;
using EvteNex.ClientInterface.Data;

namespace EvteNex.ClientInterface.Client.Content
{
    /// <summary>
    /// A immutable view of binary data. The data may be read as a string but it is very highly
    /// recommended to use an appropriate content factory instead.
    /// </summary>
    /// <seealso cref="IContentFactory"/>
    [Obsolete("This interface is preserved only for backwards compatibility and is being phased out in favor of specific data types.")]
    public interface IContent : IBytes
    {
        /// <returns>A copy of the data that is the content of this object.</returns>
        byte[] ToBytes();

        /// <returns>The content of this object in a string.</returns>
        string AsString();
    }
}
