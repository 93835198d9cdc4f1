using System.Collections.Generic;

namespace EvteNex.ClientInterface.Data.Record.Schema
{
    /// <summary>
    /// A record of a schema.
    /// </summary>
    public interface IRecord
    {
        /// <summary>
        /// Gets the name of the record.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the minimum number of occurrences.
        /// </summary>
        int Min { get; }

        /// <summary>
        /// Gets the maximum number of occurrences, -1 for no limit.
        /// </summary>
        int Max { get; }

        /// <summary>
        /// Gets whether the number of occurrences may vary, that is whether <see cref="Min"/> and
        /// <see cref="Max"/> differ.
        /// </summary>
        bool IsVariable { get; }

        /// <summary>
        /// Gets the fields, in order.
        /// </summary>
        IReadOnlyList<IField> Fields { get; }
    }
}
