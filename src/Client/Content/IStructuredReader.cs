using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Content
{
    /// <summary>
    ///  Value type representing content which can be retrieved using a default structured set of accessor methods.
    /// </summary>
    /// <seealso cref="EvteNex.ClientInterface.Client.Content.Types.StructuredContent" />
    [System.Obsolete("This interface is no longer used and will be removed in a future release.")]
    public interface IStructuredReader
    {
        /// <param name="name">The name of the value to be read.</param>
        /// <returns>The first value identified by the name or null if the name is not defined.</returns>
        string Get(string name);

        /// <param name="name">The name of the value to be read.</param>
        /// <param name="index">The zero-based offset into the values for the given name.</param>
        /// <returns>
        /// The value identified by the name/index pair or null if the name is not defined
        /// or the index is out of range for the named value.
        /// </returns>
        string Get(string name, int index);

        /// <param name="name">The name of the values to be read.</param>
        /// <returns>The List of values identified by the name or null if the name is not defined.</returns>
        List<string> GetValues(string name);
    }
}
