/*
 * Adds editing to the record model: it owns the list that the schema builds at construction and
 * changes it in place, and each public operation returns the model itself so calls can be chained.
 * Values written through Set or Add first pass through the target field's Normalize. Occurrences
 * can be added or removed only for the schema's last record and for a record's last field. Each
 * such change is checked against that record's or field's Min and Max, where a Max of -1 means no
 * upper limit.
 */
using System;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Data.Record.Model {
	using EvteNex.ClientInterface.Data.Record.Schema;

	internal sealed class MutableRecordModel : AbstractRecordModel, IMutableRecordModel {
		private readonly List<List<string>> model;

		protected override List<List<string>> Model {
			get {
				return model;
			}
		}

		public MutableRecordModel (ISchema schema) : base (schema) {
			this.model = ((Schema) schema).CreateModel ();
		}

		public IMutableRecordModel Set (string recordName, int recordIndex, string fieldName, int fieldIndex, string value) {
			if (recordName == null) {
				throw new ArgumentNullException ("recordName");
			}
			if (fieldName == null) {
				throw new ArgumentNullException ("fieldName");
			}
			Record record = (Record) Schema.GetRecord (recordName);
			List<string> recordContent = GetRecord (record, recordIndex);
			Field field = (Field) record.GetField (fieldName);
			// The normalised form is what gets stored, and the record lookup above throws first if
			// the occurrence does not exist.
			recordContent [ResolveFieldIndex(field, recordContent, fieldIndex)] = field.Normalize (value);
			return this;
		}

		public IMutableRecordModel Set (string key, string value) {
			if (key == null) {
				throw new ArgumentNullException ("key");
			}
			Key keyParsed = ParseKey (key);
			return Set (keyParsed.RecordName, keyParsed.RecordIndex, keyParsed.FieldName, keyParsed.FieldIndex, value);
		}

		public IMutableRecordModel Add (string recordName, int recordIndex, params string[] values) {
			if (recordName == null) {
				throw new ArgumentNullException ("recordName");
			}
			// With no values the call returns at once, without looking up or checking the record
			// name.
			if (values.Length > 0) {
				Record record = (Record) Schema.GetRecord (recordName);
				List<string> recordContent = GetRecord (record, recordIndex);
				AddValuesToRecord (record, recordContent, values);
			}
			return this;
		}

		public IMutableRecordModel Add (params string[] values) {
			if (values.Length > 0) {
				Record record = (Record) Schema.LastRecord;
				// The last record's occurrences begin at its Index, so the list must reach past
				// it; values go into the final occurrence, for example entry 4 when Index is 3 and
				// there are 5 entries.
				if (model.Count > record.Index) {
					AddValuesToRecord (record, model [model.Count - 1], values);
				} else {
					throw new SchemaViolationException ("Variable record '" + record.Name + "' has no occurrences to add a field to.");
				}
			}
			return this;
		}

		public IMutableRecordModel AddRecord () {
			Record record = (Record) Schema.LastRecord;
			if (!record.IsVariable) {
				throw new SchemaViolationException ("Record '" + record.Name + "' is not variable.");
			}
			int max = record.Max;
			// The occurrences already present are the entries from Index onward; with Max 2, Index
			// 3 and 5 entries, a third occurrence is refused.
			if (max != -1 && (model.Count - record.Index) >= max) {
				throw new SchemaViolationException ("Record '" + record.Name + "' already has maximum number of occurrences.");
			}
			// The new occurrence comes from the schema record's own template and is appended at
			// the end, where the variable occurrences live.
			model.Add (record.CreateModel ());
			return this;
		}

		public IMutableRecordModel RemoveRecord (int index) {
			Record record = (Record) Schema.LastRecord;
			if (!record.IsVariable) {
				throw new SchemaViolationException ("Record '" + record.Name + "' is not variable.");
			}
			// Resolving first means an out-of-range index throws ArgumentOutOfRangeException
			// before the minimum check runs.
			int absoluteIndex = ResolveRecordIndex (record, model, index);
			// Counts the occurrences left after removal; with Index 3, Min 1 and 4 entries, 0
			// would remain, so the removal is refused.
			if ((model.Count - record.Index - 1) < record.Min) {
				throw new SchemaViolationException ("Removing an occurrence of record '" + record.Name + "' would violate the minimum number of occurrences.");
			}
			model.RemoveAt (absoluteIndex);
			return this;
		}

		public IMutableRecordModel RemoveField (string recordName, int recordIndex, int fieldIndex) {
			if (recordName == null) {
				throw new ArgumentNullException ("recordName");
			}
			Record record = (Record) Schema.GetRecord (recordName);
			List<string> recordContent = GetRecord (record, recordIndex);
			// Only the record's last field can lose occurrences, so fieldIndex is counted within
			// that field.
			Field field = (Field) record.LastField;
			if (!field.IsVariable) {
				throw new SchemaViolationException ("Field '" + field.Name + "' is not a variable field.");
			}
			int absoluteIndex = ResolveFieldIndex(field, recordContent, fieldIndex);
			// For example, a last field with Index 2 and Min 1 in a record of 3 values would drop
			// to 0, so the removal is refused.
			if ((recordContent.Count - field.Index - 1) < field.Min) {
				throw new SchemaViolationException ("Field '" + field.Name + "' occurrence cannot be removed as it already has minimum number of occurrences.");
			}
			recordContent.RemoveAt (absoluteIndex);
			return this;
		}

		public IMutableRecordModel ClearVariableRecords () {
			Record record = (Record) Schema.LastRecord;
			// Keeps the fixed records plus the last record's Min occurrences and drops anything
			// after them from the end; nothing is added if fewer exist.
			int expectedSize = record.Index + record.Min;
			while (model.Count > expectedSize) {
				model.RemoveAt (model.Count - 1);
			}
			return this;
		}

		public IMutableRecordModel ClearVariableFields (string recordName, int recordIndex) {
			if (recordName == null) {
				throw new ArgumentNullException ("recordName");
			}
			Record record = (Record) Schema.GetRecord (recordName);
			List<string> recordContent = GetRecord (record, recordIndex);
			Field field = (Field) record.LastField;
			// The same truncation applied to one occurrence keeps the fixed fields plus the last
			// field's Min values.
			int expectedSize = field.Index + field.Min;
			while (recordContent.Count > expectedSize) {
				recordContent.RemoveAt (recordContent.Count - 1);
			}
			return this;
		}

		private void AddValuesToRecord (Record schemaRecord, List<string> record, params string[] values) {
			Field field = (Field) schemaRecord.LastField;
			if (!field.IsVariable) {
				throw new SchemaViolationException ("Final field of record '" + schemaRecord.Name + "' is not variable.");
			}
			int max = field.Max;
			// Adds the existing occurrences to the new ones; with Index 1, Max 3, a record of 3
			// strings and 2 new values, the total is 4, which exceeds 3 and fails before anything
			// changes.
			if (max != -1 && (record.Count - field.Index + values.Length) > max) {
				throw new SchemaViolationException ("Adding values would exceed maximum number of field occurrences.");
			}
			// All values are normalised into a separate list before AddRange, so if Normalize
			// throws partway the record is left unchanged.
			List<string> valuesNormalised = new List<string> (values.Length);
			foreach (string value in values) {
				valuesNormalised.Add (field.Normalize (value));
			}
			record.AddRange (valuesNormalised);
		}
	}
}
