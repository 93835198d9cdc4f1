using System.Collections.Generic;
using EvteNex.ClientInterface.Data.Record.Schema;

namespace EvteNex.ClientInterface.Data.Record
{
    /// <summary>
    /// The difference between two record V2 values.
    /// </summary>
    public interface IRecordV2Delta
    {
        /// <summary>
        /// Lists the changes, named by a schema.
        /// </summary>
        /// <param name="schema">The schema of both values.</param>
        /// <returns>The changes.</returns>
        /// <exception cref="SchemaViolationException">The delta does not fit the schema.</exception>
        IReadOnlyList<IChange> Changes(ISchema schema);
    }
}
