using System.Collections.Generic;
using EvteNex.ClientInterface.Data.Record.Model;
using EvteNex.ClientInterface.Data.Record.Schema;

namespace EvteNex.ClientInterface.Data.Record
{
    /// <summary>
    /// A record V2 value: a sequence of records, each a sequence of string fields.
    /// </summary>
    public interface IRecordV2 : IBytes
    {
        /// <summary>
        /// Returns a model of the value that reads its fields by the names of a schema. The value
        /// is not checked against the schema.
        /// </summary>
        /// <param name="schema">The schema.</param>
        /// <returns>The model.</returns>
        IRecordModel AsModel(ISchema schema);

        /// <summary>
        /// Returns a model of the value that reads its fields by the names of a schema, after
        /// checking the value against the schema.
        /// </summary>
        /// <param name="schema">The schema.</param>
        /// <returns>The model.</returns>
        /// <exception cref="System.IO.InvalidDataException">The value does not fit the schema.</exception>
        IRecordModel AsValidatedModel(ISchema schema);

        /// <summary>
        /// Returns the records of the value.
        /// </summary>
        /// <returns>One list of field values per record.</returns>
        List<List<string>> AsRecords();

        /// <summary>
        /// Returns the fields of all the records of the value, in order.
        /// </summary>
        /// <returns>The field values.</returns>
        List<string> AsFields();

        /// <summary>
        /// Computes the delta from an original value to this value.
        /// </summary>
        /// <param name="original">The original value.</param>
        /// <returns>The delta.</returns>
        IRecordV2Delta Diff(IRecordV2 original);
    }
}
