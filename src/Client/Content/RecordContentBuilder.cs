/*
 * Collects records as lists of strings and serialises them into RECORD-typed content whose bytes
 * RecordContentReader parses back. Records are added whole, or fields are appended to the last
 * record; Build then writes RECORD_DELIMITER between records and FIELD_DELIMITER between fields,
 * UTF-8 encoding each field. A single record with no fields and a record with one empty field each
 * get a one-byte marker, 4 and 5, which the reader recognises. The constructor calls Reset so the
 * record list exists before any Put method runs.
 */
namespace EvteNex.ClientInterface.Client.Content
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using NLog;
    using EvteNex.ClientInterface.Client.Topics;
    using EvteNex.ClientInterface.Client.Types;

    /// <summary>
    /// A builder for Record Content.
    /// </summary>
#pragma warning disable CS0618 // Type or member retaining obsolescence for internal use
    [Obsolete("Since 6.0. RECORD topics are deprecated at this release and will be removed in a future release. Equivalent record based data manipulation can be acchived using the RECORD_V2 data type.", error: false)]
    internal class RecordContentBuilder : AbstractContentBuilder<IRecordContentBuilder>,
        IRecordContentBuilder
#pragma warning restore CS0618
    {
        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();

        private List<List<string>> theRecords;
        /// <summary>
        /// Text encoding for field bytes, separate from the obsolete ContentEncoding held in the
        /// inherited Encoding property.
        /// </summary>
        private readonly Encoding theEncoding;

        /// Public Constructors

        public RecordContentBuilder()
        {
            theEncoding = System.Text.Encoding.UTF8;
            Reset();
        }

        /// IContentBuilder`1 Interface

        /// <see cref="IContentBuilder{TB}.Build"/>
        public override IContent Build()
        {
            // With no records at all the result is untyped empty content, not a TypedContent with
            // zero bytes.
            if (theRecords.Count == 0)
            {
                return new EvteNex.ClientInterface.Content.Content();
            }
            var stream = new MemoryStream();
            Build(stream);
#pragma warning disable CS0618 // Type or member retaining obsolescence for internal use
            // The inherited Encoding value, NONE after Reset unless SetEncoding was called,
            // travels with the bytes.
            return new TypedContent(stream.ToArray(), Encoding, TopicType.RECORD);
#pragma warning restore CS0618
        }

        /// <see cref="AbstractContentBuilder{TB}.ThisBuilder"/>
        protected override IRecordContentBuilder ThisBuilder()
        {
            return this;
        }

        /// <see cref="AbstractContentBuilder{TB}.Reset"/>
        public override IRecordContentBuilder Reset()
        {
            // base.Reset puts Encoding back to NONE before the record list is replaced.
            base.Reset();
            theRecords = new List<List<string>>();
            return this;
        }

        /// IRecordSchemaContentBuilder Interface

        /// <see cref="IRecordContentBuilder.PutRecord"/>
        public IRecordContentBuilder PutRecord(params string[] fields)
        {
            // The fields are stored as given, nulls included; BuildRecords later writes nothing
            // for a null field.
            theRecords.Add(fields.ToList());
            return this;
        }

        /// <see cref="IRecordContentBuilder.PutRecord"/>
        public IRecordContentBuilder PutRecord(ICollection fields)
        {
            List<string> flist;
            if (fields != null)
            {
                flist = new List<string>(fields.Count);
                flist.AddRange(from object field in fields select field == null ? string.Empty : field.ToString());
            }
            else
            {
                // A null collection still adds a record, one with no fields.
                flist = new List<string>();
            }
            theRecords.Add(flist);
            return this;
        }

        /// <see cref="IRecordContentBuilder.PutRecords(IRecord[])"/>
        public IRecordContentBuilder PutRecords(params IRecord[] records)
        {
            return PutRecordsCommon(records);
        }

        /// <see cref="IRecordContentBuilder.PutRecords(ICollection{IRecord})"/>
        public IRecordContentBuilder PutRecords(ICollection<IRecord> records)
        {
            return PutRecordsCommon(records);
        }

        /// <see cref="IRecordContentBuilder.PutFields(string[])"/>
        public IRecordContentBuilder PutFields(params string[] fields)
        {
            // Nothing is added for an empty call, so PutFields does not create an empty record on
            // its own.
            if (fields == null || fields.Length == 0)
            {
                return this;
            }
            List<string> theLastRecord;
            // With no records yet the fields start a new first record; otherwise they extend the
            // last one. Example: PutRecord("a") then PutFields("b") gives one record [a,b].
            if (theRecords.Count == 0)
            {
                theLastRecord = new List<string>();
                theRecords.Add(theLastRecord);
            }
            else
            {
                theLastRecord = theRecords[theRecords.Count - 1];
            }
            theLastRecord.AddRange(fields.ToList());
            return this;
        }

        /// <see cref="IRecordContentBuilder.PutFields(ICollection{object})"/>
        public IRecordContentBuilder PutFields(ICollection<object> fields)
        {
            if (fields == null || fields.Count <= 0)
            {
                return this;
            }
            List<string> theLastRecord;
            if (theRecords.Count == 0)
            {
                theLastRecord = new List<string>();
                theRecords.Add(theLastRecord);
            }
            else
            {
                theLastRecord = theRecords[theRecords.Count - 1];
            }
            theLastRecord.AddRange(fields.Select(field => field == null ? string.Empty : field.ToString()));
            return this;
        }

        /// Private methods

        private IRecordContentBuilder PutRecordsCommon(IEnumerable<IRecord> records)
        {
            if (records == null)
            {
                return this;
            }
            foreach (var rec in records)
            {
                // Each record's fields are copied into a new list, and a null record becomes a
                // record with no fields.
                theRecords.Add(rec != null ? new List<string>(rec.Fields) : new List<string>());
            }
            return this;
        }

        /// <summary>
        /// Serialise the fields to the output stream.
        /// </summary>
        /// <param name="stream">The stream in use.</param>
        private void Build(Stream stream)
        {
            // Only exactly one record with no fields gets marker byte 4; RecordContentReader turns
            // a lone byte 4 back into one empty record.
            if (theRecords.Count == 1 && theRecords[0].Count == 0)
            {
                stream.WriteByte(4);
                return;
            }
            BuildRecords(stream);
        }

        /// <summary>
        /// Ingest the fields values and write to a byte array.
        /// </summary>
        /// <param name="stream">The stream.</param>
        private void BuildRecords(Stream stream)
        {
            var firstRecord = false;
            foreach (var record in theRecords)
            {
                if (firstRecord)
                {
                    // Delimiters go between records, never after the last, so two records give
                    // exactly one RECORD_DELIMITER.
                    stream.WriteByte(Constants.RECORD_DELIMITER);
                }
                else
                {
                    firstRecord = true;
                }
                // A record whose only field is null or empty is written as marker byte 5, which
                // the reader's AddField turns back into a single empty field; without it that
                // record would produce no bytes at all.
                if (record.Count == 1 && string.IsNullOrEmpty(record[0]))
                {
                    stream.WriteByte(5);
                    continue;
                }
                var firstField = false;
                foreach (var field in record)
                {
                    if (firstField)
                    {
                        stream.WriteByte(Constants.FIELD_DELIMITER);
                    }
                    else
                    {
                        firstField = true;
                    }
                    // The delimiter is already written, so a null field keeps its position and
                    // reads back as an empty string. Example: [a, null, c] gives a,
                    // FIELD_DELIMITER, FIELD_DELIMITER, c.
                    if (field == null)
                    {
                        continue;
                    }
                    try
                    {
                        var fieldBytes = theEncoding.GetBytes(field);
                        stream.Write(fieldBytes, 0, fieldBytes.Length);
                    }
                    catch (IOException ioe)
                    {
                        // A write failure is logged and the remaining fields are still written.
                        LOG.Error(ioe, "Exception writing data: {0}", ioe.Message);
                    }
                }
            }
        }
    }
}
