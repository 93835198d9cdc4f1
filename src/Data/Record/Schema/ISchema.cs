using System.Collections.Generic;

namespace EvteNex.ClientInterface.Data.Record.Schema
{
    /// <summary>
    /// A record V2 schema: the records of a value, in order, with their fields.
    /// </summary>
    public interface ISchema
    {
        /// <summary>
        /// Gets the records, in order.
        /// </summary>
        IReadOnlyList<IRecord> Records { get; }

        /// <summary>
        /// Creates a model of a value of this schema that can be changed, starting with the
        /// minimum occurrences of every record and field, set to their default values.
        /// </summary>
        /// <returns>The new model.</returns>
        Model.IMutableRecordModel CreateMutableModel();
    }
}
