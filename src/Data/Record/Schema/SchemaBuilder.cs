/*
 * Builds a schema from chained calls: each Record call opens a record, and the String, Integer and
 * Decimal calls that follow add fields to it. The open record is held in recordName, min, max and
 * fields, and becomes a Record only when the next Record call or Build arrives, so a field call
 * made before any Record call fails. Each record and field gets an Index equal to the previous
 * one's Index plus its Max, which is its starting position in the flat model. For that reason a
 * record is refused after one whose min differs from its max, and a field is refused after a
 * variable field.
 */
using System;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Data.Record.Schema {
	internal sealed class SchemaBuilder : ISchemaBuilder {
		/// <summary>
		/// Completed records in declaration order; the open record is not in this list yet.
		/// </summary>
		private readonly List<Record> records = new List<Record> ();
		private string recordName;
		private int min;
		private int max;
		/// <summary>
		/// Null until the first Record call; a non-null value marks a record as open.
		/// </summary>
		private List<Field> fields;

		public ISchemaBuilder Record (string name) {
			return Record (name, 1);
		}

		/// <summary>
		/// A fixed occurs count is stored as both min and max.
		/// </summary>
		public ISchemaBuilder Record (string name, int occurs) {
			CheckRecordAllowed (name);
			CheckOccurs (name, occurs);
			NewRecord (name, occurs, occurs);
			return this;
		}

		/// <summary>
		/// max may be -1 for no upper limit; see CheckMultiplicity.
		/// </summary>
		public ISchemaBuilder Record (string name, int min, int max) {
			CheckRecordAllowed (name);
			CheckMultiplicity (name, min, max);
			NewRecord (name, min, max);
			return this;
		}

		public ISchemaBuilder String (string name) {
			return String (name, 1);
		}

		public ISchemaBuilder String (string name, int occurs) {
			CheckAddFieldAllowed (name);
			CheckOccurs (name, occurs);
			fields.Add (new Field (name, FieldType.STRING, occurs, occurs, 0, GetFieldIndex ()));
			return this;
		}

		public ISchemaBuilder String (string name, int min, int max) {
			CheckAddFieldAllowed (name);
			CheckMultiplicity (name, min, max);
			fields.Add (new Field (name, FieldType.STRING, min, max, 0, GetFieldIndex ()));
			return this;
		}

		public ISchemaBuilder Integer (string name) {
			return Integer (name, 1);
		}

		public ISchemaBuilder Integer (string name, int occurs) {
			CheckAddFieldAllowed (name);
			CheckOccurs (name, occurs);
			fields.Add (new Field (name, FieldType.INTEGER, occurs, occurs, 0, GetFieldIndex ()));
			return this;
		}

		public ISchemaBuilder Integer (string name, int min, int max) {
			CheckAddFieldAllowed (name);
			CheckMultiplicity (name, min, max);
			fields.Add (new Field (name, FieldType.INTEGER, min, max, 0, GetFieldIndex ()));
			return this;
		}

		public ISchemaBuilder Decimal (string name, int scale) {
			return Decimal (name, scale, 1);
		}

		public ISchemaBuilder Decimal (string name, int scale, int occurs) {
			CheckAddFieldAllowed (name);
			CheckScale (name, scale);
			CheckOccurs (name, occurs);
			fields.Add (new Field (name, FieldType.DECIMAL, occurs, occurs, scale, GetFieldIndex ()));
			return this;
		}

		public ISchemaBuilder Decimal (string name, int scale, int min, int max) {
			CheckAddFieldAllowed (name);
			CheckScale (name, scale);
			CheckMultiplicity (name, min, max);
			fields.Add (new Field (name, FieldType.DECIMAL, min, max, scale, GetFieldIndex ()));
			return this;
		}

		public ISchema Build () {
			// Commits the open record first; if Record was never called, the list stays empty and
			// the build fails.
			if (fields != null) {
				AddRecord ();
			}
			if (records.Count == 0) {
				throw new SchemaViolationException ("Schema has no records.");
			}
			return new Schema (records);
		}

		private int GetFieldIndex () {
			if (fields.Count == 0) {
				return 0;
			}
			Field latestField = fields [fields.Count - 1];
			// For example, fields a (occurs 1) and b (occurs 3) sit at 0 and 1, so a third field
			// starts at 4.
			return latestField.Index + latestField.Max;
		}

		private void CheckRecordAllowed (string name) {
			if (name == null) {
				throw new ArgumentNullException ("name");
			}
			// The open record is not in records yet, so its name is checked separately.
			if (name == recordName) {
				throw new SchemaViolationException ("Duplicate record name " + name + ".");
			}
			if (records.Count > 0) {
				foreach (Record record in records) {
					if (record.Name == name) {
						throw new SchemaViolationException ("Duplicate record name " + name + ".");
					}
				}
			}
			// min and max still describe the open record here, because NewRecord has not replaced
			// them yet; an open record declared (0, -1) blocks any further record.
			if (fields != null && min != max) {
				throw new SchemaViolationException ("Record '" + name + "' not allowed after variable multiplicity record '" + recordName + "'.");
			}
		}

		private void NewRecord (string name, int min, int max) {
			// Commits the previous record before its state is overwritten by the new one.
			if (fields != null) {
				AddRecord ();
			}
			recordName = name;
			this.min = min;
			this.max = max;
			fields = new List<Field> ();
		}

		private void AddRecord () {
			// A record with no fields is refused when it is committed, not when it is opened.
			if (fields.Count == 0) {
				throw new SchemaViolationException ("No fields specified for record " + recordName + ".");
			}
			int index = 0;
			if (records.Count > 0) {
				Record latestRecord = records [records.Count - 1];
				// The same offset rule as for fields applies: records of occurs 1 and 2 get Index
				// 0 and 1, and the next one starts at 3.
				index = latestRecord.Index + latestRecord.Max;
			}
			records.Add (new Record (recordName, min, max, index, fields));
		}

		private void CheckAddFieldAllowed (string name) {
			if (name == null) {
				throw new ArgumentNullException ("name");
			}
			if (fields == null) {
				throw new SchemaViolationException ("Cannot add field " + name + " as there is no current record.");
			}
			if (fields.Count > 0) {
				foreach (Field field in fields) {
					if (field.Name == name) {
						throw new SchemaViolationException ("Duplicate field name " + name + ".");
					}
				}
				Field latestField = fields [fields.Count - 1];
				// Only the latest field is checked, which is enough because every earlier field
				// passed this same check when it was added.
				if (latestField.IsVariable) {
					throw new SchemaViolationException ("Field '" + name + "' not allowed after variable multiplicity field '" + latestField.Name + "'.");
				}
			}
		}

		private void CheckScale (string name, int scale) {
			if (scale < 1) {
				throw new SchemaViolationException (string.Format ("'{0}' has invalid '{1}' value '{2}'.", name, "scale", scale));
			}
		}

		private void CheckOccurs (string name, int occurs) {
			if (occurs < 1) {
				throw new SchemaViolationException (string.Format ("'{0}' has invalid '{1}' value '{2}'.", name, "occurs", occurs));
			}
		}

		private void CheckMultiplicity (string name, int min, int max) {
			if (min < 0) {
				throw new SchemaViolationException (string.Format ("'{0}' has invalid '{1}' value '{2}'.", name, "min", min));
			}
			// -1 means unbounded; otherwise max must be at least 1 and at least min, so (0,0) and
			// (2,1) fail while (0,-1) and (1,1) pass.
			if ((max != -1) && (max < 1 || max < min)) {
				throw new SchemaViolationException (string.Format ("'{0}' has invalid '{1}' value '{2}'.", name, "max", max));
			}
		}
	}
}
