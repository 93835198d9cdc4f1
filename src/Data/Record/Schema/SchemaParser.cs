/*
 * Turns JSON schema text into an ISchema by walking the tokens from JSONReader and passing the
 * values to a SchemaBuilder. The text must be one object whose only key is "records", an array of
 * record objects. Each record has a name, either occurs or min and max, and a "fields" array of
 * field objects that may also carry a type and a scale. Unknown keys at any level stop parsing
 * with SchemaParseException. Builder rule violations and InvalidDataException are wrapped in the
 * same exception type, so the multiplicity and ordering rules are enforced by the builder alone.
 */
using EvteNex.ClientInterface.IO.JSON;

using System;
using System.Collections.Generic;
using System.IO;

namespace EvteNex.ClientInterface.Data.Record.Schema {
	internal sealed class SchemaParser {
		/// <summary>
		/// Holds one field's settings until the enclosing record has been opened in the builder.
		/// </summary>
		sealed class FieldDetails {
			public string Name {
				get;
			}
			public FieldType Type {
				get;
			}
			public int Occurs {
				get;
			}
			public int Min {
				get;
			}
			public int Max {
				get;
			}
			public int Scale {
				get;
			}
			public FieldDetails (string name, FieldType type, int occurs, int min, int max, int scale) {
				Name = name;
				Type = type;
				Occurs = occurs;
				Min = min;
				Max = max;
				Scale = scale;
			}
		}

		public ISchema Parse (string json) {
			JSONReader reader = new JSONReader (json);
			try {
				ParseStartObject (reader);
				SchemaBuilder builder = new SchemaBuilder ();
				// Each pass reads the next token, which must be a key name, until the top-level
				// object closes.
				while (reader.ReadNext () != JSONToken.OBJECT_END) {
					string name = ParseCurrentName (reader);
					if (name == "records") {
						ParseStartArray (reader);
						// ReadNext moves onto each array element, so ParseRecord starts with that
						// element's opening brace as the current token.
						while (reader.ReadNext () != JSONToken.ARRAY_END) {
							ParseRecord (reader, builder);
						}
					} else {
						throw new SchemaParseException ("Unrecognised key '" + name + "'.");
					}
				}
				return builder.Build ();
			} catch (SchemaParseException e) {
				throw new SchemaParseException (e.Message, e);
			} catch (SchemaViolationException e) {
				throw new SchemaParseException (e.Message, e);
			} catch (InvalidDataException e) {
				throw new SchemaParseException (e.Message, e);
			}
		}

		/// <summary>
		/// Fields are collected first and added only after the record is opened, because the
		/// builder needs Record called before any field and the JSON may list "fields" before
		/// "name".
		/// </summary>
		private void ParseRecord (JSONReader reader, SchemaBuilder builder) {
			string name = null;
			// -1 marks occurs as absent; min and max default to 1, meaning one required
			// occurrence.
			int occurs = -1;
			int min = 1;
			int max = 1;
			List<FieldDetails> fields = new List<FieldDetails> ();
			// The element's first token has already been read by the caller, so the current type
			// is checked instead of reading again.
			if (reader.CurrentType != JSONToken.OBJECT_START) {
				throw new SchemaParseException ("Start object expected.");
			}
			while (reader.ReadNext () != JSONToken.OBJECT_END) {
				string fieldName = ParseCurrentName (reader);
				if (fieldName == "name") {
					name = ParseString (reader);
				} else if (fieldName == "occurs") {
					occurs = ParseInteger (reader);
				} else if (fieldName == "min") {
					min = ParseInteger (reader);
				} else if (fieldName == "max") {
					max = ParseInteger (reader);
				} else if (fieldName == "fields") {
					ParseStartArray (reader);
					while (reader.ReadNext () != JSONToken.ARRAY_END) {
						ParseField (reader, fields);
					}
				} else {
					throw new SchemaParseException ("Unrecognised record field '" + fieldName + "'.");
				}
			}
			if (name == null) {
				throw new SchemaParseException ("Missing record name.");
			}
			// occurs wins when both forms are present; for example, {"occurs":3,"min":0} declares
			// exactly 3.
			if (occurs != -1) {
				builder.Record (name, occurs);
			} else {
				builder.Record (name, min, max);
			}
			foreach (FieldDetails @field in fields) {
				AddField (builder, @field);
			}
		}

		private void ParseField (JSONReader reader, List<FieldDetails> fields) {
			string name = null;
			FieldType type = FieldType.STRING;
			int occurs = -1;
			int min = 1;
			int max = 1;
			// The defaults are type STRING, one occurrence, and scale 2, which only Decimal uses.
			int scale = 2;
			if (reader.CurrentType != JSONToken.OBJECT_START) {
				throw new SchemaParseException ("Start object expected.");
			}
			while (reader.ReadNext () != JSONToken.OBJECT_END) {
				string fieldName = ParseCurrentName (reader);
				if (fieldName == "name") {
					name = ParseString (reader);
				} else if (fieldName == "occurs") {
					occurs = ParseInteger (reader);
				} else if (fieldName == "min") {
					min = ParseInteger (reader);
				} else if (fieldName == "max") {
					max = ParseInteger (reader);
				} else if (fieldName == "scale") {
					scale = ParseInteger (reader);
				} else if (fieldName == "type") {
					type = ParseType (reader);
				} else {
					throw new SchemaParseException ("Unrecognised field key '" + fieldName + "'.");
				}
			}
			if (name == null) {
				throw new SchemaParseException ("Missing field name.");
			}
			fields.Add (new FieldDetails (name, type, occurs, min, max, scale));
		}

		/// <summary>
		/// Picks the builder overload by whether occurs was given and by the type; Decimal fields
		/// also pass their scale, which the builder rejects below 1.
		/// </summary>
		private void AddField (SchemaBuilder builder, FieldDetails @field) {
			if (@field.Occurs != -1) {
				switch (@field.Type) {
				case FieldType.STRING:
					builder.String (@field.Name, @field.Occurs);
					break;
				case FieldType.INTEGER:
					builder.Integer (@field.Name, @field.Occurs);
					break;
				case FieldType.DECIMAL:
					builder.Decimal (@field.Name, @field.Scale, @field.Occurs);
					break;
				}
			} else {
				switch (@field.Type) {
				case FieldType.STRING:
					builder.String (@field.Name, @field.Min, @field.Max);
					break;
				case FieldType.INTEGER:
					builder.Integer (@field.Name, @field.Min, @field.Max);
					break;
				case FieldType.DECIMAL:
					builder.Decimal (@field.Name, @field.Scale, @field.Min, @field.Max);
					break;
				}
			}
		}

		private FieldType ParseType (JSONReader reader) {
			string type = ParseString (reader);
			try {
				// Upper-cases the text with invariant rules, so "decimal" and "Decimal" both map
				// to DECIMAL.
				return (FieldType) Enum.Parse (typeof (FieldType), type.ToUpperInvariant ());
			} catch (Exception e) {
				throw new SchemaParseException ("Invalid type value '" + type + "'.", e);
			}
		}

		private void ParseStartObject (JSONReader reader) {
			if (reader.ReadNext () != JSONToken.OBJECT_START) {
				throw new SchemaParseException ("Start object expected");
			}
		}

		private void ParseStartArray (JSONReader reader) {
			if (reader.ReadNext () != JSONToken.ARRAY_START) {
				throw new SchemaParseException ("Start array expected.");
			}
		}

		/// <summary>
		/// Reads the current token's text as a key name without advancing; an empty name is
		/// rejected, and an InvalidOperationException from the reader is reported as a missing
		/// name.
		/// </summary>
		private string ParseCurrentName (JSONReader reader) {
			try {
				string value = reader.StringValue;
				if (value.Length == 0) {
					throw new SchemaParseException ("Name expected");
				}
				return value;
			} catch (InvalidOperationException e) {
				throw new SchemaParseException ("Name expected", e);
			}
		}

		private string ParseString (JSONReader reader) {
			JSONToken? token = reader.ReadNext ();
			// A null token means the input ended before the value was read.
			if (token == null) {
				throw new SchemaParseException ("Unexpected end of schema.");
			}
			if (token != JSONToken.STRING) {
				throw new SchemaParseException ("Unable to parse string value.");
			}
			return reader.StringValue;
		}

		private int ParseInteger (JSONReader reader) {
			JSONToken? token = reader.ReadNext ();
			if (token == null) {
				throw new SchemaParseException ("Unexpected end of schema.");
			}
			// Only an INTEGER token is accepted, so a quoted number such as "2" fails here.
			if (token != JSONToken.INTEGER) {
				throw new SchemaParseException ("Unable to parse integer value.");
			}
			return (int) reader.IntegerValue;
		}
	}
}
