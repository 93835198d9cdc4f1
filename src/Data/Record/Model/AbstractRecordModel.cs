/*
 * Reads values out of a record model held as a list of record occurrences, each a list of field
 * value strings, and finds entries by schema names and by occurrence indexes. Subclasses supply
 * that list through Model. Every lookup turns a name into a schema Record or Field, converts the
 * caller's occurrence index to a position in the list, and checks that position against the list's
 * current size. String keys such as "REC(2).FLD(1)" are parsed into the same four parts before
 * lookup, and AsValue serialises the whole list into one RecordV2.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace EvteNex.ClientInterface.Data.Record.Model {
	using EvteNex.ClientInterface.Data.Record.Schema;

	internal abstract class AbstractRecordModel : IRecordModel {
		/// <summary>
		/// Parsed form of a string key; ParseKey fills in 0 for any index the key does not give in
		/// brackets.
		/// </summary>
		protected sealed class Key {
			public string RecordName {
				get;
			}
			public int RecordIndex {
				get;
			}
			public string FieldName {
				get;
			}
			public int FieldIndex {
				get;
			}
			public Key (string recordName, int recordIndex, string fieldName, int fieldIndex) {
				RecordName = recordName;
				RecordIndex = recordIndex;
				FieldName = fieldName;
				FieldIndex = fieldIndex;
			}
		}

		/// <summary>
		/// The outer list holds one entry per record occurrence and the inner list holds one string
		/// per field occurrence, both laid out by the schema's Index offsets.
		/// </summary>
		protected abstract List<List<string>> Model {
			get;
		}
		/// <summary>
		/// Casts the stored ISchema to the concrete Schema, so a schema from another ISchema
		/// implementation fails here with InvalidCastException on first use.
		/// </summary>
		protected Schema Schema {
			get {
				return (Schema) schema;
			}
		}

		private readonly ISchema schema;

		protected AbstractRecordModel (ISchema schema) {
			this.schema = schema;
		}

		/// <summary>
		/// Serialises every record occurrence and wraps the full byte array, from offset 0 to its
		/// length.
		/// </summary>
		public IRecordV2 AsValue () {
			byte[] bytes = RecordV2Utils.RecordsToBytes (Model);
			return new RecordV2 (bytes, 0, bytes.Length);
		}

		public string Get (string recordName, int recordIndex, string fieldName, int fieldIndex) {
			// The record occurrence is resolved before the field name, so an out-of-range record
			// index throws first.
			Record record = (Record) Schema.GetRecord (recordName);
			List<string> recordContent = GetRecord (record, recordIndex);
			Field field = (Field) record.GetField (fieldName);
			return recordContent [ResolveFieldIndex(field, recordContent, fieldIndex)];
		}

		public string Get (string key) {
			Key keyParsed = ParseKey (key);
			return Get (keyParsed.RecordName, keyParsed.RecordIndex, keyParsed.FieldName, keyParsed.FieldIndex);
		}

		public int RecordCount (string recordName) {
			Record record = (Record) Schema.GetRecord (recordName);
			if (record.IsVariable) {
				// Variable occurrences run from the record's Index to the end of the list, because
				// the builder allows no record after a variable one; for example, Index 3 with 5
				// entries gives 2.
				return Model.Count - record.Index;
			} else {
				return record.Min;
			}
		}

		public int FieldCount (string recordName, int recordIndex, string fieldName) {
			Record record = (Record) Schema.GetRecord (recordName);
			Field field = (Field) record.GetField (fieldName);
			if (field.IsVariable) {
				// The same tail rule applies inside one record occurrence, where the variable
				// field's values start at its Index.
				return GetRecord (record, recordIndex).Count - field.Index;
			} else {
				return field.Min;
			}
		}

		protected List<string> GetRecord (Record schemaRecord, int index) {
			List<List<string>> records = Model;
			return records [ResolveRecordIndex (schemaRecord, records, index)];
		}

		/// <summary>
		/// Splits on the first '.' only, so "REC(1).FLD(2)" yields REC, 1, FLD, 2, while a key with
		/// no dot addresses occurrence 0 of the first record.
		/// </summary>
		protected Key ParseKey (string key) {
			string[] parts = key.Split (new char[] { '.' }, 2);
			string recordName;
			int recordIndex;
			string fieldName;
			if (parts.Length == 1) {
				// No record name and record index specified, so use defaults for first record schema
				fieldName = parts [0];
				recordName = Schema.FirstRecord.Name;
				recordIndex = 0;
			} else {
				Tuple<string, int> recordPart = ParseKeyPart (parts [0].Trim ());
				recordName = recordPart.Item1;
				recordIndex = recordPart.Item2;
				fieldName = parts [1];
			}
			Tuple<string, int> fieldPart = ParseKeyPart (fieldName);
			return new Key (recordName, recordIndex, fieldPart.Item1, fieldPart.Item2);
		}

		protected int ResolveRecordIndex (Record record, List<List<string>> records, int index) {
			int absoluteIndex = record.GetAbsoluteIndex (index);
			// Only the upper bound is checked here; a position past the end means that occurrence
			// has not been added yet.
			if (absoluteIndex > records.Count - 1) {
				throw new ArgumentOutOfRangeException ("index", string.Format ("Index '{0}' does not have a matching entry for variable occurrence record '{1}'.", index, record.Name));
			}
			return absoluteIndex;
		}

		protected int ResolveFieldIndex (Field field, List<string> fields, int index) {
			int absoluteIndex = field.GetAbsoluteIndex (index);
			if (absoluteIndex > fields.Count - 1) {
				throw new ArgumentOutOfRangeException ("index", string.Format ("Index '{0}' does not have a matching entry for variable occurrence field '{1}'.", index, field.Name));
			}
			return absoluteIndex;
		}

		/// <summary>
		/// Accepts "NAME" as (NAME, 0) or "NAME(n)" as (NAME, n); a name must come before the
		/// bracket and the bracket must end the text, so "(2)", "A(2" and "A(2)x" all throw.
		/// </summary>
		private Tuple<string, int> ParseKeyPart (string keyPart) {
			if (keyPart.Length == 0) {
				throw new ArgumentException ("No name specified");
			}
			int bracketOpeningIndex = keyPart.IndexOf ('(');
			if (bracketOpeningIndex == -1) {
				// No index specified
				return Tuple.Create (keyPart, 0);
			} else if (bracketOpeningIndex == 0) {
				throw new ArgumentException ("No name specified");
			}
			// Index part specified so try and parse
			int bracketClosingIndex = keyPart.IndexOf (')');
			// IndexOf finds the first ')', so in "A)(1)" it lies before '(' and is reported as
			// unclosed.
			if (bracketClosingIndex == -1 || bracketClosingIndex < bracketOpeningIndex) {
				throw new ArgumentException ("'(' found without closing ')'");
			} else if (bracketClosingIndex < keyPart.Length - 1) {
				throw new ArgumentException ("Characters found after closing ')'");
			}
			// NumberStyles.Integer allows surrounding whitespace and a leading sign, so "A( -1 )"
			// gives -1, while non-numeric text makes Int32.Parse throw FormatException.
			return Tuple.Create (keyPart.Substring (0, bracketOpeningIndex), Int32.Parse (keyPart.Substring (bracketOpeningIndex + 1, bracketClosingIndex - bracketOpeningIndex - 1), NumberStyles.Integer, CultureInfo.InvariantCulture));
		}
	}
}
