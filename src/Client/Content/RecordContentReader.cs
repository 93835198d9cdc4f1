namespace EvteNex.ClientInterface.Client.Content
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using EvteNex.ClientInterface.Client.Content.Metadata;
    using EvteNex.ClientInterface.Client.Types;

    /// <summary>
    /// A Reader for Record-based topic content.
    /// </summary>
    /// <remarks>
    /// Record topics contain records making up of fields. This class provides a mechanism
    /// for reading records and fields from the topic for reading.
    /// </remarks>
#pragma warning disable CS0618 // Type or member retaining obsolescence for internal use
    [Obsolete("Since 6.0. RECORD topics are deprecated at this release and will be removed in a future release. Equivalent record based data manipulation can be achieved using the RECORD_V2 data type.", error: false)]
    internal class RecordContentReader : IRecordContentReader
#pragma warning restore CS0618
    {
        private readonly byte[] theBytes;

        /// <summary>
        /// A record. An empty record is ['']
        /// </summary>
        private List<IRecord> theRecords;
        private int theCurrentRecord;
        private int theCurrentField;
        
        public RecordContentReader(IContent content)
        {
            // The bytes are taken once; Reset parses them again on each call.
            theBytes = content.ToBytes();
            Reset();
        }

        /// IRecordContentReader Interface

        /// <see cref="IRecordContentReader.NextRecord"/>
        public IRecord NextRecord()
        {
            IRecord record;
            if (theCurrentRecord < theRecords.Count)
            {
                record = theRecords[theCurrentRecord];
                // Starting a record moves the field position back to its first field.
                theCurrentField = 0;
                ++theCurrentRecord;
            }
            else
            {
                record = null;
            }
            return record;
        }

        /// <see cref="IRecordContentReader.NextField"/>
        public string NextField()
        {
            while (theCurrentRecord < theRecords.Count)
            {
                var record = theRecords[theCurrentRecord];
                if (theCurrentField < record.Size)
                {
                    var field = record.Get(theCurrentField);
                    ++theCurrentField;
                    // Taking the last field of a record moves on to the next record.
                    if (theCurrentField < record.Size) return field;
                    ++theCurrentRecord;
                    theCurrentField = 0;
                    return field;
                }
                // A record with no fields is skipped past by NextField.
                ++theCurrentRecord;
                theCurrentField = 0;
            }
            return null;
        }

        /// <see cref="IRecordContentReader.HasMoreFields"/>
        public bool HasMoreFields()
        {
            if (theCurrentRecord < theRecords.Count && theCurrentField < theRecords[theCurrentRecord].Size) return true;
            // look for another record with at least one field, ignoring trailing empties
            for (var i = theCurrentRecord + 1; i < theRecords.Count; ++i)
            {
                // Later records count only if they have at least one field.
                if (theRecords[i].Size > 0) return true;
            }
            return false;
        }

        /// <see cref="IRecordContentReader.HasMoreRecords"/>
        public bool HasMoreRecords()
        {
            return theCurrentRecord < theRecords.Count;
        }

        /// IContentReader Interface

        /// <see cref="IRecordContentReader.Reset"/>
        public void Reset()
        {
            theRecords = new List<IRecord>();
            theCurrentRecord = theCurrentField = 0;
            // No bytes means no records.
            if (theBytes.Length == 0)
            {
                return;
            }
            // The single byte 4 is the marker for one record with no fields.
            if (theBytes.Length == 1 && theBytes[0] == 4)
            {
                theRecords.Add(new Record(new string[0]));
                return;
            }
            var theFields = new List<string>();
            var thisFieldStartPos = 0;
            for (var i = 0; i < theBytes.Length; i++)
            {
                // Byte 1 ends a record and byte 2 ends a field; all other bytes belong to the
                // field text.
                if (theBytes[i] == Constants.RECORD_DELIMITER)
                {
                    ProcessRecordDelimiter(thisFieldStartPos, i, theFields);
                    thisFieldStartPos = i + 1;
                }
                else if (theBytes[i] == Constants.FIELD_DELIMITER)
                {
                    AddField(thisFieldStartPos, i, theFields);
                    thisFieldStartPos = i + 1;
                }
            }
            // handle any unterminated end-fields
            ProcessEnd(thisFieldStartPos, theBytes.Length, theFields);
        }

        /// <summary>
        /// Process a record delimited begins and ends.
        /// </summary>
        /// <param name="startPos">Field start position.</param>
        /// <param name="endPos">Field end position.</param>
        /// <param name="fields">A field collection.</param>
        private void ProcessRecordDelimiter(int startPos, int endPos, ICollection<string> fields)
        {
            // we found a record separator, process the current collection
            // first check if there is a preceding field delimiter to process -
            // if not create a record
            bool bRecordFinished = false;
            if (startPos < endPos)
            {
                // AddField may have stored a byte 5 record itself, in which case no further record
                // is added.
                bRecordFinished = AddField(startPos, endPos, fields);
            }
            else if (startPos > 0 && theBytes[startPos - 1] == Constants.FIELD_DELIMITER)
            {
                // A field delimiter just before this record delimiter means a trailing empty
                // field.
                fields.Add(string.Empty);
            }
            if (!bRecordFinished)
            {
                // Record copies the fields, so clearing the shared list after this is allowed.
                theRecords.Add(new Record(fields));
            }
            fields.Clear();
        }

        /// <summary>
        /// Process either a delimiter of empty record at the end of a content.
        /// </summary>
        /// <param name="startPos">Field start position.</param>
        /// <param name="endPos">Field end position.</param>
        /// <param name="fields">A field collection.</param>
        private void ProcessEnd(int startPos, int endPos, ICollection<string> fields)
        {
            if (endPos > startPos)
            {
                // we have read beyond the last delimiting character, so just read up to the end
                AddField(startPos, endPos, fields);
            }
            else
            {
                // Bytes are never empty here, so the last byte can be read; it must be a
                // delimiter.
                var recordType = theBytes[endPos - 1];
                // we have read exactly up to the last delimiting character
                if (recordType == Constants.RECORD_DELIMITER)
                {
                    // A trailing byte 1 means a final record with no fields.
                    theRecords.Add(new Record(new string[0]));
                }
                else if (recordType == Constants.FIELD_DELIMITER)
                {
                    // add the empty field
                    fields.Add(string.Empty);
                }
            }
            // Fields still collected form the final record.
            if (fields.Count > 0)
            {
                theRecords.Add(new Record(fields));
            }
        }

        /// <summary>
        /// Add a field each time a record delimiter is encountered.
        /// </summary>
        /// <param name="startPos">Field start position.</param>
        /// <param name="endPos">Field end position.</param>
        /// <param name="fields">A field collection to add the field to.</param>
        /// <returns>
        /// True if the topic has a record signified by an empty, single-element fields, else false.
        /// </returns>
        private bool AddField(int startPos, int endPos, ICollection<string> fields)
        {
            var len = endPos - startPos;
            // Byte 5 alone as the first field is the marker for a record of one empty field.
            if (fields.Count == 0 && len == 1 && theBytes[startPos] == 5)
            {
                theRecords.Add(new Record(new [] { string.Empty }));
                return true;
            }
            // Field text is decoded as UTF-8; a zero length gives an empty string.
            fields.Add(Encoding.UTF8.GetString(theBytes, startPos, len));
            return false;
        }
    }
}
