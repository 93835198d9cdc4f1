/*
 * Collects records as lists of strings until Build encodes them with RecordV2Utils into a new
 * RecordV2 over the resulting array. AddFields extends the last record while AddRecord starts a
 * new one. Every method returns the builder so calls can be chained, and Clear empties it for
 * reuse.
 */
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Data.Record
{
    /// <summary>
    /// Default implementation for a RecordV2Builder.
    /// </summary>
    internal sealed class RecordV2Builder : IRecordV2Builder
    {
        /// <summary>
        /// The records
        /// </summary>
        private readonly List<List<string>> records = new List<List<string>>();

        /// <inheritdoc/>
        public IRecordV2Builder AddFields(IReadOnlyList<string> values)
        {
            // An empty list adds nothing, not even an empty first record. Otherwise the fields
            // join the last record, which is created if none exists. AddFields("a"), then
            // AddRecord("b"), then AddFields("c") gives the records [a] and [b, c].
            if (values.Count > 0)
            {
                List<string> record;
                if (records.Count == 0)
                {
                    record = new List<string>();
                    records.Add(record);
                }
                else
                {
                    record = records[records.Count - 1];
                }

                record.AddRange(values);
            }

            return this;
        }

        /// <inheritdoc/>
        public IRecordV2Builder AddFields(params string[] values)
        {
            return AddFields((IReadOnlyList<string>)values);
        }

        /// <inheritdoc/>
        public IRecordV2Builder AddRecord(IReadOnlyList<string> fields)
        {
            // The fields are copied, so later changes to the caller's list do not reach the
            // builder.
            records.Add(new List<string>(fields));
            return this;
        }

        /// <inheritdoc/>
        public IRecordV2Builder AddRecord(params string[] fields)
        {
            return AddRecord((IReadOnlyList<string>)fields);
        }


        /// <inheritdoc/>
        public IRecordV2 Build()
        {
            // The builder keeps its records after Build, so later calls extend the same content.
            byte[] bytes = RecordV2Utils.RecordsToBytes(records);
            return new RecordV2(bytes, 0, bytes.Length);
        }

        /// <inheritdoc/>
        public IRecordV2Builder Clear()
        {
            records.Clear();
            return this;
        }
    }
}
