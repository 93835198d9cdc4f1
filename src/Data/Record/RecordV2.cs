using System;
using System.Collections.Generic;
using System.IO;
using EvteNex.ClientInterface.Data.Record.Model;
using EvteNex.ClientInterface.Data.Record.Schema;

namespace EvteNex.ClientInterface.Data.Record
{
    /// <summary>
    /// Implements the <see cref="IRecordV2"/> interface.
    /// </summary>
    internal sealed class RecordV2 : Bytes, IRecordV2
    {
        #region Static

        /// <summary>
        /// The binary delta lazy.
        /// </summary>
        private static readonly Lazy<BinaryDeltaType<IRecordV2, RecordV2>>
            BINARY_DELTA_TYPE =
            new Lazy<BinaryDeltaType<IRecordV2, RecordV2>>(
                () => new BinaryDeltaType<IRecordV2, RecordV2>(
                    x => (RecordV2)x, x => x, x => new RecordV2(x.Buffer, x.Offset, x.Length)));

        /// <summary>
        /// The empty value lazy.
        /// </summary>
        private static readonly Lazy<IRecordV2>
            EMPTY_VALUE = new Lazy<IRecordV2>(() => new RecordV2(new byte[0], 0, 0));

        /// <inheritdoc/>
        public static BinaryDeltaType<IRecordV2, RecordV2> BinaryDeltaType
        {
            get { return BINARY_DELTA_TYPE.Value; }
        }

        /// <summary>
        /// The empty record value
        /// </summary>
        public static IRecordV2 EmptyValue
        {
            get { return EMPTY_VALUE.Value; }
        }

        /// <summary>
        /// The record containing a single empty field value
        /// </summary>
        public static IRecordV2 RecordMU
        {
            get { return RECORD_MU_VALUE.Value; }
        }

        /// <summary>
        /// This single byte is the encoding of one record with one empty field, distinct from the
        /// zero-length value.
        /// </summary>
        private static readonly Lazy<IRecordV2>
            RECORD_MU_VALUE = new Lazy<IRecordV2>(() => new RecordV2(new byte[]{ RecordV2Utils.RECORD_MU }, 0, 1));

        /// <summary>
        /// Returns a new empty delta.
        /// </summary>
        ///
        /// <returns>A new empty delta.</returns>
        private static IRecordV2Delta DeltaForEmptyNewValue()
        {
            return new RecordV2Delta(new byte[0], 0, 0,
                Tuple.Create(false, 0), new Dictionary<int, Tuple<bool, int>>());
        }

        /// <summary>
        /// Returns a delta for when new value is a single empty record.
        /// </summary>
        ///
        /// <param name="oldRecordCount">the record count of the old record.</param>
        ///
        /// <returns>a delta for when new value is a single empty record.</returns>
        private static IRecordV2Delta DeltaForSingleEmptyRecordNewValue(
            int oldRecordCount)
        {
            // The delta tuples read (added, index): zero old records means records are added from
            // 0; one old record changes in place and drops its fields from 0; more records means
            // removal from index 1.
            switch (oldRecordCount)
            {
                case 0:
                    return new RecordV2Delta(
                        new[] { RecordV2Utils.RECORD_MU }, 0, 1, Tuple.Create(true, 0),
                        new Dictionary<int, Tuple<bool, int>>());
                case 1:
                    return new RecordV2Delta(
                        new[] { RecordV2Utils.RECORD_MU }, 0, 1, null,
                        new Dictionary<int, Tuple<bool, int>> { { 0, Tuple.Create(false, 0) } });
                default:
                    return new RecordV2Delta(
                        new[] { RecordV2Utils.RECORD_MU }, 0, 1, Tuple.Create(false, 1),
                        new Dictionary<int, Tuple<bool, int>> { { 0, Tuple.Create(false, 0) } });
            }
        }

        /// <summary>
        /// Returns a delta for when all records are new.
        /// </summary>
        ///
        /// <param name="newBytes">the utf encoded record bytes.</param>
        /// <param name="newOffset">the offset within the bytes.</param>
        /// <param name="newLength">the length of bytes to write.</param>
        ///
        /// <returns>a delta for when all records are new.</returns>
        private static IRecordV2Delta DeltaForAllNewRecords(
            byte[] newBytes, int newOffset, int newLength)
        {
            return new RecordV2Delta(newBytes, newOffset, newLength, Tuple.Create(true, 0),
                new Dictionary<int, Tuple<bool, int>>());
        }

        /// <summary>
        /// Returns a delta for when the old value is a single empty value.
        /// </summary>
        ///
        /// <param name="newBytes">the utf encoded record bytes.</param>
        /// <param name="newOffset">the offset within the bytes.</param>
        /// <param name="newLength">the length of bytes to write.</param>
        ///
        /// <returns>a delta for when the old value is a single empty value.</returns>
        private IRecordV2Delta DeltaForOldSingleEmptyRecord(
            byte[] newBytes, int newOffset, int newLength)
        {
            // Moving from a lone empty record keeps record 0; extra records count as added from
            // index 1.
            int records = RecordV2Utils.RecordCount(newBytes, newOffset, newLength);

            if (records == 1)
            {
                return new RecordV2Delta(
                    newBytes, newOffset, newLength,
                    null, new Dictionary<int, Tuple<bool, int>> { { 0, Tuple.Create(true, 0) } });
            }
            else
            {
                return new RecordV2Delta(
                    newBytes, newOffset, newLength,
                    Tuple.Create(true, 1),
                    newBytes[newOffset] != RecordV2Utils.RECORD_DELIMITER
                    ? new Dictionary<int, Tuple<bool, int>> { { 0, Tuple.Create(true, 0) } }
                    : new Dictionary<int, Tuple<bool, int>>());
            }
        }

        #endregion Static

        #region Constructor

        public RecordV2(byte[] value, int offset, int length)
            : base(value, offset, length)
        {
        }

        #endregion Constructor

        #region Methods

        /// <inheritdoc/>
        public IRecordModel AsModel(ISchema schema)
        {
            return new RecordModel((Schema.Schema)schema, AsRecords(), /*validate*/ false);
        }

        /// <inheritdoc/>
        public IRecordModel AsValidatedModel(ISchema schema)
        {
            return new RecordModel((Schema.Schema)schema, AsRecords(), /*validate*/ true);
        }

        /// <inheritdoc/>
        public List<List<string>> AsRecords()
        {
            return RecordV2Utils.ReadRecords(Buffer, Offset, Length);
        }

        /// <inheritdoc/>
        public List<string> AsFields()
        {
            List<List<string>> records = AsRecords();
            List<string> result = new List<string>();

            foreach (List<string> record in records)
            {
                result.AddRange(record);
            }

            return result;
        }

        /// <inheritdoc/>
        public IRecordV2Delta Diff(IRecordV2 original)
        {
            RecordV2 impl = (RecordV2)original;

            byte[] oldBytes = impl.Buffer;
            int oldOffset = impl.Offset;
            int oldLength = impl.Length;
            byte[] newBytes = Buffer;
            int newOffset = Offset;
            int newLength = Length;

            // The checks run in order: empty new, lone empty new record, empty old, lone empty old
            // record; only values past all of them reach the general diff.
            if (newLength == 0)
            {
                return oldLength == 0 ? RecordV2Delta.NoChange : DeltaForEmptyNewValue();
            }

            bool newValueIsSingleEmptyRecord = RecordV2Utils.IsSingleEmptyRecord(
                newBytes, newOffset, newLength);

            if (newValueIsSingleEmptyRecord)
            {
                bool oldValueIsSingleEmptyRecord = RecordV2Utils.IsSingleEmptyRecord(
                    oldBytes, oldOffset, oldLength);

                return oldValueIsSingleEmptyRecord
                    ? RecordV2Delta.NoChange
                    : DeltaForSingleEmptyRecordNewValue(
                        RecordV2Utils.RecordCount(oldBytes, oldOffset, oldLength));
            }

            if (oldLength == 0)
            {
                return DeltaForAllNewRecords(newBytes, newOffset, newLength);
            }

            bool oldValueIsSingleEmptyRecord2 = RecordV2Utils.IsSingleEmptyRecord(
                oldBytes, oldOffset, oldLength);

            if (oldValueIsSingleEmptyRecord2)
            {
                return DeltaForOldSingleEmptyRecord(newBytes, newOffset, newLength);
            }

            DiffResult result;
            try
            {
                result = DiffRecords(
                    oldBytes, oldOffset, oldLength, newBytes, newOffset, newLength);
            }
            catch (IOException e)
            {
                // Parsing errors while diffing are rethrown as InvalidDataException, keeping the
                // original as the inner exception.
                throw new InvalidDataException(e.Message, e);
            }

            if (result.HasChanges)
            {
                byte[] deltaBytes = result.Delta;
                return new RecordV2Delta(
                    deltaBytes, 0, deltaBytes.Length, result.RecordChanges, result.FieldChanges);
            }
            else
            {
                return RecordV2Delta.NoChange;
            }
        }

        /// <summary>
        /// Performs a diff over the records.
        /// </summary>
        ///
        /// <param name="oldBytes">the old value bytes.</param>
        /// <param name="oldOffset">the old buffer offsets.</param>
        /// <param name="oldLength">the old buffer total length.</param>
        /// <param name="newBytes">the new value bytes.</param>
        /// <param name="newOffset">the new buffer offset.</param>
        /// <param name="newLength">the new buffer total length.</param>
        ///
        /// <returns>the diff result.</returns>
        private DiffResult DiffRecords(
            byte[] oldBytes,
            int oldOffset,
            int oldLength,
            byte[] newBytes,
            int newOffset,
            int newLength)
        {
            DiffResult diffResult = new DiffResult();
            int oldRecords = RecordV2Utils.RecordCount(oldBytes, oldOffset, oldLength);
            int newRecords = RecordV2Utils.RecordCount(newBytes, newOffset, newLength);
            int commonRecords = System.Math.Min(oldRecords, newRecords);
            int oldFrom = oldOffset;
            int oldTo = oldOffset;
            int newFrom = newOffset;
            int newTo = newOffset;

            bool writeRecordDelimiter = false;

            for (int i = 0; i < commonRecords; i++)
            {
                oldTo = RecordV2Utils.FindDelimiter(
                    oldBytes, oldTo, oldOffset + oldLength, RecordV2Utils.RECORD_DELIMITER);
                newTo = RecordV2Utils.FindDelimiter(
                    newBytes, newTo, newOffset + newLength, RecordV2Utils.RECORD_DELIMITER);

                // Delimiters go between records only, so for example three common records write
                // two.
                if (writeRecordDelimiter)
                {
                    diffResult.Write(RecordV2Utils.RECORD_DELIMITER);
                }
                else
                {
                    writeRecordDelimiter = true;
                }

                DiffRecord(i, oldBytes, oldFrom, oldTo - oldFrom,
                    newBytes, newFrom, newTo - newFrom, diffResult);

                // Both cursors move past the delimiter just found, ready for the next record.
                oldFrom = oldTo = oldTo + 1;
                newFrom = newTo = newTo + 1;
            }

            if (newRecords != oldRecords)
            {
                if (newRecords > oldRecords)
                {
                    // Starting one byte back copies the delimiter in front of the first added
                    // record, so the extra records follow the common ones as written.
                    diffResult.Write(newBytes, newFrom - 1, newOffset + newLength - newFrom + 1);
                }

                // The index is the first record added or removed, equal to the shared record
                // count.
                diffResult.SetRecordsChanged(newRecords > oldRecords, commonRecords);
            }

            return diffResult;
        }

        /// <summary>
        /// Diff a record from a record.
        /// </summary>
        ///
        /// <param name="recordIndex">the record index.</param>
        /// <param name="oldBytes">the old buffer.</param>
        /// <param name="oldOffset">the buffer offsets.</param>
        /// <param name="oldLength">the buffer total length.</param>
        /// <param name="newBytes">the new buffer.</param>
        /// <param name="newOffset">the buffer offset.</param>
        /// <param name="newLength">the buffer total length.</param>
        /// <param name="result">the diff result.</param>
        private void DiffRecord(
            int recordIndex,
            byte[] oldBytes,
            int oldOffset,
            int oldLength,
            byte[] newBytes,
            int newOffset,
            int newLength,
            DiffResult result)
        {
            // In order: new empty, new single empty field, old missing, old single empty field,
            // then a field-by-field diff.
            if (newLength == 0)
            {
                // The new value is an empty record
                if (oldLength != 0)
                {
                    result.SetFieldsRemoved(recordIndex, 0);
                }
            }
            else if (RecordV2Utils.RecordIsSingleEmptyField(
                newBytes, newOffset, newLength))
            {
                // The new value is a single empty field
                DiffWhenNewIsSingleEmptyField(recordIndex, oldBytes, oldOffset, oldLength, result);
            }
            else if (oldLength == 0)
            {
                // The new value is a record with fields but the record didn't exist
                // in the old value.
                result.Write(newBytes, newOffset, newLength);
                result.SetFieldsAdded(recordIndex, 0);
            }
            else if (RecordV2Utils.RecordIsSingleEmptyField(
                oldBytes, oldOffset, oldLength))
            {
                // The old value is a single empty field and the new is not.
                DiffWhenOldIsSingleEmptyField(recordIndex, newBytes, newOffset, newLength, result);
            }
            else
            {
                // The new record and old record both contain field values.
                DiffRecordFields(recordIndex, oldBytes, oldOffset, oldLength,
                    newBytes, newOffset, newLength, result);
            }
        }

        /// <summary>
        /// Diff when the new value is the single empty field value.
        /// </summary>
        ///
        /// <param name="recordIndex">the index of the record in the new value.</param>
        /// <param name="oldBytes">the old value bytes.</param>
        /// <param name="oldOffset">the start of bytes within old bytes to read.</param>
        /// <param name="oldLength">the length of value within old bytes to read.</param>
        /// <param name="result">the diff result..</param>
        private void DiffWhenNewIsSingleEmptyField(
            int recordIndex,
            byte[] oldBytes,
            int oldOffset,
            int oldLength,
            DiffResult result)
        {
            if (RecordV2Utils.RecordIsSingleEmptyField(
                oldBytes, oldOffset, oldLength))
            {
                // Both sides hold a single empty field, so the marker byte is written but no
                // change is flagged.
                result.Write(RecordV2Utils.FIELD_MU);
            }
            else
            {
                // Only the first field is kept, so surplus old fields count as removed from index
                // 1.
                if (RecordV2Utils.FieldCount(oldBytes, oldOffset, oldLength) > 1)
                {
                    result.SetFieldsRemoved(recordIndex, 1);
                }

                result.Write(RecordV2Utils.EMPTY_FIELD);
                result.SetChanged();
            }
        }

        /// <summary>
        /// Diff when old value is the single empty field.
        /// </summary>
        ///
        /// <param name="recordIndex">the index of the record in the new value.</param>
        /// <param name="newBytes">the new value bytes.</param>
        /// <param name="newOffset">the start of bytes within new bytes to read.</param>
        /// <param name="newLength">the length of value within new bytes to read.</param>
        /// <param name="result">the diff result..</param>
        private void DiffWhenOldIsSingleEmptyField(
            int recordIndex,
            byte[] newBytes,
            int newOffset,
            int newLength,
            DiffResult result)
        {
            // The first byte of the new record decides how the single-empty-field marker of the
            // old value is replaced.
            var field = newBytes[newOffset];
            if (field == RecordV2Utils.EMPTY_FIELD)
            {
                // shift left by one position to remove mu
                result.Write(newBytes, newOffset + 1, newLength - 1);
            }
            else
            {
                result.Write(newBytes, newOffset, newLength);

                // A record that starts with a field delimiter has an empty first field, same as
                // the old one, so only the added fields count as changes.
                if (field != RecordV2Utils.FIELD_DELIMITER)
                {
                    result.SetChanged();
                }
            }

            // Fields past the first are reported as added from index 1.
            if (RecordV2Utils.FieldCount(newBytes, newOffset, newLength) > 1)
            {
                result.SetFieldsAdded(recordIndex, 1);
            }
        }

        /// <summary>
        /// Diff the record fields.
        /// </summary>
        ///
        /// <param name="recordIndex">the index of the record in the new value.</param>
        /// <param name="oldBytes">the old value bytes.</param>
        /// <param name="oldOffset">the start of bytes within old bytes to read.</param>
        /// <param name="oldLength">the length of value within old bytes to read.</param>
        /// <param name="newBytes">the new value bytes.</param>
        /// <param name="newOffset">the start of bytes within new bytes to read.</param>
        /// <param name="newLength">the length of value within new bytes to read.</param>
        /// <param name="result">the diff result.</param>
        private void DiffRecordFields(
            int recordIndex,
            byte[] oldBytes,
            int oldOffset,
            int oldLength,
            byte[] newBytes,
            int newOffset,
            int newLength,
            DiffResult result)
        {
            // Check each field in turn
            int oldFields = RecordV2Utils.FieldCount(oldBytes, oldOffset, oldLength);
            int newFields = RecordV2Utils.FieldCount(newBytes, newOffset, newLength);
            int commonFields = System.Math.Min(oldFields, newFields);
            int oldFrom = oldOffset;
            int oldTo = oldOffset;
            int newFrom = newOffset;
            int newTo = newOffset;

            // Track record position.
            bool writeDelimiter = false;
            // The delta length before this record lets the end check tell whether anything was
            // written for it.
            int currentIndex = result.Count;

            for (int i = 0; i < commonFields; i++)
            {
                oldTo = RecordV2Utils.FindDelimiter(
                    oldBytes, oldTo, oldOffset + oldLength, RecordV2Utils.FIELD_DELIMITER);
                newTo = RecordV2Utils.FindDelimiter(
                    newBytes, newTo, newOffset + newLength, RecordV2Utils.FIELD_DELIMITER);

                if (writeDelimiter)
                {
                    result.Write(RecordV2Utils.FIELD_DELIMITER);
                }
                else
                {
                    writeDelimiter = true;
                }

                DiffField(
                    oldBytes, oldFrom, oldTo - oldFrom, newBytes, newFrom, newTo - newFrom, result);

                oldFrom = oldTo = oldTo + 1;
                newFrom = newTo = newTo + 1;
            }

            if (newFields != oldFields)
            {
                if (newFields > oldFields)
                {
                    // As with records, one byte back takes the delimiter in front of the first
                    // added field.
                    result.Write(newBytes, newFrom - 1, newOffset + newLength - newFrom + 1);
                    result.SetFieldsAdded(recordIndex, commonFields);
                }
                else
                {
                    result.SetFieldsRemoved(recordIndex, commonFields);
                }
            }

            // A one-field record that wrote nothing still needs a marker byte so its position
            // appears in the delta.
            if (newFields == 1 && currentIndex == result.Count)
            {
                result.Write(RecordV2Utils.FIELD_MU);
            }
        }

        /// <summary>
        /// Diff a field from a field.
        /// </summary>
        ///
        /// <param name="oldBytes">the old buffer.</param>
        /// <param name="oldOffset">the buffer offsets.</param>
        /// <param name="oldLength">the buffer total length.</param>
        /// <param name="newBytes">the new buffer.</param>
        /// <param name="newOffset">the buffer offset.</param>
        /// <param name="newLength">the buffer total length.</param>
        /// <param name="result">the diff result.</param>
        private void DiffField(
            byte[] oldBytes,
            int oldOffset,
            int oldLength,
            byte[] newBytes,
            int newOffset,
            int newLength,
            DiffResult result)
        {
            if (FieldsAreEqual(oldBytes, oldOffset, oldLength, newBytes, newOffset, newLength))
            {
                return;
            }

            // An empty new field is written as the EMPTY_FIELD byte so it differs from an
            // unchanged field, which writes nothing.
            if (newLength == 0)
            {
                result.Write(RecordV2Utils.EMPTY_FIELD);
            }
            else
            {
                result.Write(newBytes, newOffset, newLength);
            }

            result.SetChanged();
        }

        /// <summary>
        /// Check fields are equal.
        /// </summary>
        ///
        /// <param name="oldBytes">the old buffer.</param>
        /// <param name="oldOffset">the buffer offsets.</param>
        /// <param name="oldLength">the buffer total length.</param>
        /// <param name="newBytes">the new buffer.</param>
        /// <param name="newOffset">the buffer offset.</param>
        /// <param name="newLength">the buffer total length.</param>
        private bool FieldsAreEqual(
            byte[] oldBytes,
            int oldOffset,
            int oldLength,
            byte[] newBytes,
            int newOffset,
            int newLength)
        {
            if (oldLength == newLength)
            {
                if (oldLength == 0 || FieldEquals(oldBytes, oldOffset, newBytes, newOffset, oldLength))
                {
                    return true;
                }
            }
            else
            {
                // A one-byte EMPTY_FIELD and a zero-length field count as equal in either
                // direction.
                if (oldLength == 1 && oldBytes[oldOffset] == RecordV2Utils.EMPTY_FIELD && newLength == 0)
                {
                    return true;
                }

                if (newLength == 1 && newBytes[newOffset] == RecordV2Utils.EMPTY_FIELD && oldLength == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check fields are equal.
        /// </summary>
        ///
        /// <param name="oldBytes">the old buffer.</param>
        /// <param name="oldOffset">the buffer offsets.</param>
        /// <param name="newBytes">the new buffer.</param>
        /// <param name="newOffset">the buffer offset.</param>
        /// <param name="length">bytes to check.</param>
        private bool FieldEquals(
            byte[] oldBytes, int oldOffset, byte[] newBytes, int newOffset, int length)
        {
            for (int i = 0; i < length; i++)
            {
                if (oldBytes[oldOffset + i] != newBytes[newOffset + i])
                {
                    return false;
                }
            }

            return true;
        }
        #endregion Methods

        /// <summary>
        /// Returns a string representation of this value.
        /// </summary>
        ///
        /// <returns>a string representation of this value.</returns>
        public override string ToString()
        {
            return RecordV2Utils.BytesToString(Buffer, Offset, Length);
        }

        /// <summary>
        /// Represents the diff result.
        /// </summary>
        private sealed class DiffResult
        {
            /// <summary>
            /// The written delta.
            /// </summary>
            private readonly MemoryStream delta = new MemoryStream();

            /// <summary>
            /// Changes in fields in a record.
            /// </summary>
            private readonly Dictionary<int, Tuple<bool, int>> fieldChanges =
                new Dictionary<int, Tuple<bool, int>>();

            /// <summary>
            /// The record changes tuple (added, index)
            /// </summary>
            private Tuple<bool, int> recordChanges;

            /// <summary>
            /// Change flag
            /// </summary>
            private bool hasChanges = false;

            /// <summary>
            /// Returns field changes.
            /// </summary>
            ///
            /// <returns> field changes.</returns>
            public Dictionary<int, Tuple<bool, int>> FieldChanges
            {
                // An empty map is replaced by a new instance so callers never get the builder's
                // own map when it holds nothing.
                get { return fieldChanges.Count == 0 ? new Dictionary<int, Tuple<bool, int>>() : fieldChanges; }
            }

            /// <summary>
            /// Returns record changes.
            /// </summary>
            ///
            /// <returns>record changes.</returns>
            public Tuple<bool, int> RecordChanges
            {
                get { return recordChanges; }
            }

            /// <summary>
            /// Returns has changes.
            /// </summary>
            ///
            /// <returns>has changes.</returns>
            public bool HasChanges
            {
                get { return hasChanges; }
            }

            /// <summary>
            /// Returns the number of bytes written.
            /// </summary>
            ///
            /// <returns>the number of bytes written.</returns>
            public int Count
            {
                get { return (int)delta.Length; }
            }

            /// <summary>
            /// Returns the delta bytes.
            /// </summary>
            ///
            /// <returns>the delta bytes.</returns>
            public byte[] Delta
            {
                get { return delta.ToArray(); }
            }

            /// <summary>
            /// Writes a byte to the delta bytes.
            /// </summary>
            ///
            /// <param name="value">the byte to write.</param>
            public void Write(byte value)
            {
                delta.WriteByte(value);
            }

            /// <summary>
            /// Writes bytes to the delta bytes.
            /// </summary>
            ///
            /// <param name="buffer">buffer to write from.</param>
            /// <param name="offset">seek position.</param>
            /// <param name="length">bytes to write.</param>
            public void Write(byte[] buffer, int offset, int length)
            {
                delta.Write(buffer, offset, length);
            }

            /// <summary>
            /// Sets a changed flat.
            /// </summary>
            public void SetChanged()
            {
                hasChanges = true;
            }

            /// <summary>
            /// Sets a records changed flag.
            /// </summary>
            ///
            /// <param name="added">false means deleted record change.</param>
            /// <param name="index">the index of the record.</param>
            public void SetRecordsChanged(bool added, int index)
            {
                recordChanges = Tuple.Create(added, index);
                hasChanges = true;
            }

            /// <summary>
            /// Sets a fields added flag.
            /// </summary>
            ///
            /// <param name="recordIndex">the record index.</param>
            /// <param name="fieldIndex">the index of first field added.</param>
            public void SetFieldsAdded(int recordIndex, int fieldIndex)
            {
                // Dictionary.Add throws if a record gets two field changes; each record's diff
                // path records at most one.
                fieldChanges.Add(recordIndex, Tuple.Create(true, fieldIndex));
                hasChanges = true;
            }

            /// <summary>
            /// Sets a fields removed flag.
            /// </summary>
            ///
            /// <param name="recordIndex">the record index.</param>
            /// <param name="fieldIndex">the index of first field removed.</param>
            public void SetFieldsRemoved(int recordIndex, int fieldIndex)
            {
                fieldChanges.Add(recordIndex, Tuple.Create(false, fieldIndex));
                hasChanges = true;
            }
        }
    }
}
