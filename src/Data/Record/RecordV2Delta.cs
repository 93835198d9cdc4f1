/*
 * Holds a record V2 delta as a byte slice and turns it into IChange entries for a given schema.
 * Changes parses the slice into records of field strings and walks the schema's record definitions
 * in order, consuming data records with one running index. A fixed record takes exactly Min
 * entries, and a variable record runs to the end of the data or to the bound in recordChanges.
 * Inside each record, the field definitions consume that record's strings the same way. A
 * non-empty string yields FIELD_CHANGED, and recordChanges or the per-record fieldChanges entry
 * add ADDED or REMOVED entries. Any mismatch with the schema's counts throws
 * SchemaViolationException.
 */
using EvteNex.ClientInterface.Data.Record.Schema;
using System;
using System.Collections.Generic;
using System.Text;

namespace EvteNex.ClientInterface.Data.Record
{
	/// <summary>
	/// Implementation of Record V2 Delta.
	/// </summary>
	/// <since>4.7</since>
	internal sealed class RecordV2Delta : Bytes, IRecordV2Delta
	{
		/// <summary>
		/// No change delta.
		/// </summary>
		private static readonly Lazy<IRecordV2Delta> NO_CHANGE = new Lazy<IRecordV2Delta>(() => new EmptyRecordV2Delta());
        /// <summary>
        /// Created on first access and then shared; its Changes ignores the schema and always
        /// returns the same empty list.
        /// </summary>
        public static IRecordV2Delta NoChange => NO_CHANGE.Value;

		/// <summary>
		/// Record changes.
		/// </summary>
		private readonly Tuple<bool, int> recordChanges;

		/// <summary>
		/// Field changes.
		/// </summary>
		private readonly Dictionary<int, Tuple<bool, int>> fieldChanges;

		/// <summary>
		/// With no record change and an empty field map, Changes reports only FIELD_CHANGED entries
		/// for non-empty field strings.
		/// </summary>
		public RecordV2Delta(byte[] value, int offset, int length)
			: this(value, offset, length, null, new Dictionary<int, Tuple<bool, int>>())
		{
		}

		/// <summary>
		/// In each tuple, Item1 selects added (true) or removed (false), and Item2 is the end index
		/// where scanning stops; fieldChanges is keyed by data record index.
		/// </summary>
		public RecordV2Delta(byte[] bytes, int offset, int length, Tuple<bool, int> recordChanges, Dictionary<int, Tuple<bool, int>> fieldChanges)
			: base(bytes, offset, length)
		{
			this.recordChanges = recordChanges;
			this.fieldChanges = fieldChanges;
		}

		public IReadOnlyList<IChange> Changes(ISchema schema)
		{
			var changes = new List<IChange>();
			// The slice is parsed again on every call: an empty slice gives no records, and a lone
			// RECORD_MU gives one record with no fields.
			var data = RecordV2Utils.ReadRecords(Buffer, Offset, Length);
			int dataRecordIndex = 0;
			foreach (var schemaRecord in schema.Records)
			{
				// Example: with dataRecordIndex 2 and Min 3, at least 5 parsed records are needed
				// or this throws.
				if (data.Count < dataRecordIndex + schemaRecord.Min)
				{
					throw new SchemaViolationException(string.Format("Insufficient records of type {0} in delta for schema.", schemaRecord.Name));
				}
				if (!schemaRecord.IsVariable)
				{
					dataRecordIndex = ProcessFixedRecordChanges(schemaRecord, dataRecordIndex, data, changes);
				}
				else
				{
					dataRecordIndex = ProcessVariableRecordChanges(schemaRecord, dataRecordIndex, data, changes);
				}
			}
			return changes;
		}

		private int ProcessFixedRecordChanges(IRecord schemaRecord, int startIndex, List<List<string>> data, List<IChange> changes)
		{
			var dataRecordIndex = startIndex;
			// Exactly Min records are taken; the check in Changes guarantees that
			// data[dataRecordIndex] exists.
			for (int i = 0; i < schemaRecord.Min; ++i)
			{
				ProcessRecordChanges(dataRecordIndex, schemaRecord, i, data[dataRecordIndex], changes);
				++dataRecordIndex;
			}
			return dataRecordIndex;
		}

		private int ProcessVariableRecordChanges(IRecord schemaRecord, int startIndex, List<List<string>> data,
												 List<IChange> changes)
		{
			var numDataRecords = data.Count;
			var max = schemaRecord.Max;
			// Max -1 means unlimited. Example: startIndex 1, Max 2 and 4 parsed records give 4 >
			// 3, so this throws.
			if (max != -1 && numDataRecords > (startIndex + max))
			{
				throw new SchemaViolationException(string.Format("Too many records of type {0} in delta for schema.", schemaRecord.Name));
			}
			// compute end
			var dataRecordIndex = startIndex;
			// Example: recordChanges (true, 5) with 8 parsed records scans only up to index 4; a
			// null or removed (false) entry scans every remaining record.
			var to = recordChanges != null && recordChanges.Item1 ? recordChanges.Item2 : numDataRecords;
			var recordIndex = 0;
			while (dataRecordIndex < to)
			{
				ProcessRecordChanges(dataRecordIndex, schemaRecord, recordIndex, data[dataRecordIndex], changes);
				++recordIndex;
				++dataRecordIndex;
			}
			// are there any changes to this record set?
			if (recordChanges != null)
			{
				// The reported index is Item2 minus startIndex, e.g. (true, 5) at startIndex 2
				// gives 3; the empty field name and 0 are left out of the Key for record-level
				// types.
				changes.Add(new Change(
					recordChanges.Item1 ? ChangeType.RECORDS_ADDED : ChangeType.RECORDS_REMOVED,
					schemaRecord.Name,
					recordChanges.Item2 - startIndex,
					string.Empty,
					0
				));
			}
			return dataRecordIndex;
		}

		private void ProcessRecordChanges(int dataRecordIndex, IRecord record, int recordIndex, List<string> data, List<IChange> changes)
		{
			// The field position carries over between field definitions, so each definition starts
			// where the previous one stopped.
			var dataFieldIndex = 0;
			foreach (var field in record.Fields)
			{
				if (!field.IsVariable)
				{
					dataFieldIndex = ProcessFixedFieldChanges(record, recordIndex, field, dataFieldIndex, data, changes);
				}
				else
				{
					dataFieldIndex = ProcessVariableFieldChanges(record, recordIndex, dataRecordIndex, field, dataFieldIndex, data, changes);
				}
			}
		}

		private int ProcessFixedFieldChanges(IRecord record, int recordIndex, IField field, int startIndex, List<string> data,
											 List<IChange> changes)
		{
			var numDataFields = data.Count;
			var dataFieldIndex = startIndex;
			for (int i = 0; i < field.Min; ++i)
			{
				if (dataFieldIndex >= numDataFields)
				{
					throw new SchemaViolationException(string.Format("Insufficient fields of type {0} in delta for schema record {1}.", field.Name, record.Name));
				}
				// An empty string marks an unchanged value; i is the occurrence number within this
				// field, not the position in the record.
				if (data[dataFieldIndex] != string.Empty)
				{
					changes.Add(new Change(ChangeType.FIELD_CHANGED, record.Name, recordIndex, field.Name, i));
				}
				++dataFieldIndex;
			}
			return dataFieldIndex;
		}

		private int ProcessVariableFieldChanges(IRecord record, int recordIndex, int dataRecordIndex, IField field, int startIndex,
												List<string> data, List<IChange> changes)
		{
			var numDataFields = data.Count;
			var dataFieldIndex = startIndex;
			// Example: starting at position 2 with Min 1, the record needs at least 3 strings.
			if (numDataFields < dataFieldIndex + field.Min)
			{
				throw new SchemaViolationException(string.Format("Insufficient fields of type {0} in delta for schema record {1}.", field.Name, record.Name));
			}
			// compute end

			if (!fieldChanges.TryGetValue(dataRecordIndex, out Tuple<bool, int> fieldChange))
			{
				fieldChange = null;
			}
			// Without an entry for this record, the field runs to the end of the record's strings.
			var to = fieldChange != null ? fieldChange.Item2 : numDataFields;
			var i = 0;
			while (dataFieldIndex < to)
			{
				if (data[dataFieldIndex] != string.Empty)
				{
					changes.Add(new Change(ChangeType.FIELD_CHANGED, record.Name, recordIndex, field.Name, i));
				}
				++dataFieldIndex;
				++i;
			}
			// are there any changes to this field set?
			if (fieldChange != null)
			{
				// The reported index is relative to this field's first occurrence, as for records.
				changes.Add(new Change(
					fieldChange.Item1 ? ChangeType.FIELDS_ADDED : ChangeType.FIELDS_REMOVED,
					record.Name,
					recordIndex,
					field.Name,
					fieldChange.Item2 - startIndex
				));
			}
			return dataFieldIndex;
		}

		/// <summary>
		/// Change implementation.
		/// </summary>
		/// <since>4.7</since>
		private sealed class Change : IChange
		{
			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="type">Change type.</param>
			/// <param name="recordName">Record name.</param>
			/// <param name="recordIndex">Record index.</param>
			/// <param name="fieldName">Field name.</param>
			/// <param name="fieldIndex">fieldIndex</param>
			public Change(ChangeType type, string recordName, int recordIndex, string fieldName, int fieldIndex)
            {
				// Key is built as "rec(2).fld(0)" for field changes and "rec(3)" for record-level
				// changes.
				Type = type;
				RecordName = recordName;
				RecordIndex = recordIndex;
				FieldName = fieldName;
				FieldIndex = fieldIndex;
				var b = new StringBuilder();
				b.Append(recordName).Append('(').Append(recordIndex).Append(')');
				if (type != ChangeType.RECORDS_REMOVED && type != ChangeType.RECORDS_ADDED)
				{
					b.Append('.').Append(fieldName).Append('(').Append(fieldIndex).Append(')');
				}
				Key = b.ToString();
			}

			public ChangeType Type { get; }

			public string RecordName { get; }

			public int RecordIndex { get; }

			public string FieldName { get; }

			public int FieldIndex { get; }

			public string Key { get; }

			/// <summary>
			/// Hashing and equality use only Type and Key, so two changes with equal names and
			/// indices compare equal.
			/// </summary>
			public override int GetHashCode()
			{
				return HashCode.Combine(Type.GetHashCode(), Key.GetHashCode());
			}

			public override bool Equals(object obj)
			{
				if (obj == this)
				{
					return true;
				}
				var that = obj as Change;
				return that != null
						&& Type == that.Type
						&& Key == that.Key;
			}

			public override string ToString()
			{
				return string.Format("{0} {1}", Type, Key);
			}
		}

		/// <summary>
		/// Implementation for Empty delta.
		/// </summary>
		/// <since>4.7</since>
		private sealed class EmptyRecordV2Delta : IRecordV2Delta
		{
			/// <summary>
			/// Empty change list.
			/// </summary>
			private readonly List<IChange> changes = new List<IChange>();

			public IReadOnlyList<IChange> Changes(ISchema schema)
			{
				return changes;
			}
		}

		public override string ToString()
		{
			// Produces a readable form in which each delimiter and marker byte appears as a
			// bracketed tag.
			return RecordV2Utils.BytesToString(Buffer, Offset, Length);
		}
	}
}
