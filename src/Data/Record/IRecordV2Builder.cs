using System.Collections.Generic;

namespace EvteNex.ClientInterface.Data.Record
{
    /// <summary>
    /// Builds record V2 values record by record.
    /// </summary>
    public interface IRecordV2Builder
    {
        /// <summary>
        /// Adds fields to the last record, starting a first record if there is none.
        /// </summary>
        /// <param name="values">The field values.</param>
        /// <returns>This builder.</returns>
        IRecordV2Builder AddFields(IReadOnlyList<string> values);

        /// <summary>
        /// Adds fields to the last record, starting a first record if there is none.
        /// </summary>
        /// <param name="values">The field values.</param>
        /// <returns>This builder.</returns>
        IRecordV2Builder AddFields(params string[] values);

        /// <summary>
        /// Adds a record.
        /// </summary>
        /// <param name="fields">The field values of the record.</param>
        /// <returns>This builder.</returns>
        IRecordV2Builder AddRecord(IReadOnlyList<string> fields);

        /// <summary>
        /// Adds a record.
        /// </summary>
        /// <param name="fields">The field values of the record.</param>
        /// <returns>This builder.</returns>
        IRecordV2Builder AddRecord(params string[] fields);

        /// <summary>
        /// Builds a value from the records added so far.
        /// </summary>
        /// <returns>The value.</returns>
        IRecordV2 Build();

        /// <summary>
        /// Removes all the records added so far.
        /// </summary>
        /// <returns>This builder.</returns>
        IRecordV2Builder Clear();
    }
}
