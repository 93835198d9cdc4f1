using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvteNex.ClientInterface.Data.Record.Schema
{
	/// <summary>
	/// Implementation of Record Element.
	/// </summary>
	/// <since>4.7</since>
	internal sealed class Record : IRecord
	{
		/// <summary>
		/// Index of fields by name.
		/// </summary>
		private readonly IReadOnlyDictionary<string, int> indices;

		/// <summary>
		/// List of fields.
		/// </summary>
		private readonly IReadOnlyList<IField> fields;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="name">Record name.</param>
		/// <param name="min">Minimum occurrences.</param>
		/// <param name="max">Maximum occurrences.</param>
		/// <param name="index">Record index.</param>
		/// <param name="fields">Fields.</param>
		public Record(string name, int min, int max, int index, IEnumerable<IField> fields)
		{
			Name = name;
			Min = min;
			Max = max;
			Index = index;
			var fieldIndices = new Dictionary<string, int>();
			var wrappingFields = new List<IField>();
			var numFields = 0;
			// A duplicate field name makes Dictionary.Add throw ArgumentException. The map holds
			// each field's position in this list, not Field.Index.
			foreach (var field in fields)
			{
				fieldIndices.Add(field.Name, numFields);
				wrappingFields.Add(field);
				++numFields;
			}
			// LastField is null when the record has no fields.
			LastField = numFields > 0 ? wrappingFields[numFields - 1] : null;
			this.indices = fieldIndices;
			this.fields = wrappingFields;
		}

		/// <summary>
		/// Record name.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Minimum number of occurrences.
		/// </summary>
		public int Min { get; }

		/// <summary>
		/// Maximum number of occurrences.
		/// </summary>
		public int Max { get; }

		/// <summary>
		/// Index of record definition in schema.
		/// </summary>
		public int Index { get; }

		/// <inheritdoc/>
		public bool IsVariable
		{
			get { return Min != Max; }
		}

		/// <summary>
		/// Field list.
		/// </summary>
		public IReadOnlyList<IField> Fields
		{
			get { return fields; }
		}

		/// <summary>
		/// Last field in the record.
		/// </summary>
		public IField LastField { get; }

		/// <summary>
		/// Create a model of the record.
		/// </summary>
		/// <returns>record model.</returns>
		public List<string> CreateModel()
		{
            var r = new List<string>(fields.Count);
			// Every field must be a Field, or the cast throws. The model holds Min copies of each
			// field's model value, in schema order.
			foreach (Field field in fields)
			{
				var modelValue = field.ModelValue;
				for (int i = 0; i < field.Min; ++i)
				{
					// For example, an integer field occurring twice followed by a string field
					// with Min 0 gives ["0", "0"].
					r.Add(modelValue);
				}
			}
			return r;
		}

		/// <summary>
		/// Get a field by name.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <returns>Field.</returns>
		public IField GetField(string name)
		{
			if (name == null)
			{
				throw new ArgumentNullException(nameof(name));
			}
			if (!indices.TryGetValue(name, out int index))
			{
				// Unknown names raise SchemaViolationException, not KeyNotFoundException.
				throw new SchemaViolationException(string.Format("Record '{0}' has no field named '{1}'.", Name, name));
			}
			return fields[index];
		}

        /// <summary>
        /// Get the absolute index of a record.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <returns>Absolute index.</returns>
        public int GetAbsoluteIndex(int index) {
            // The absolute index is Index plus the occurrence. A Max of -1 removes the upper
            // bound.
            if (index < 0 || (Max != -1 && index >= Max))
            {
                throw new ArgumentOutOfRangeException(
                    nameof(index),
                    string.Format("Invalid index '{0}' for record '{1}'.", index, Name)
                );
            }
            return Index + index;
        }

		/// <summary>
		/// JSON serialization.
		/// </summary>
		/// <returns>JSON.</returns>
		public string ToJSONString()
		{
			var b = new StringBuilder(100 * fields.Count);
          b.Append("{ \"name\" : \"").Append(Name.Replace("\"", "\\\"")).Append("\", ");
			if (Min == Max)
			{
                b.AppendFormat("\"occurs\" : {0}, ", Min);
			}
			else
			{
                b.AppendFormat("\"min\" : {0}, \"max\" : {1}, ", Min, Max);
			}
			b.Append("\"fields\" : [ ");
			var numFields = 0;
			foreach (var field in fields)
			{
				// Every field must be a Field, or the cast throws.
				b.Append(((Field)field).ToJSONString());
				++numFields;
				if (numFields < fields.Count)
				{
					b.Append(", ");
				}
			}
			// A space before the closing bracket is added only when there are fields. This gives
			// "[ {...} ]" but "[ ]" when empty.
			if (numFields > 0)
			{
				b.Append(" ");
			}
			b.Append("] }");
			return b.ToString();
		}

		public override int GetHashCode()
		{
			return
				HashCode.Combine(
					HashCode.GetValueHashCode(fields),
					Name.GetHashCode(),
					Min.GetHashCode(),
					Max.GetHashCode(),
					Index.GetHashCode());
		}

		/// <summary>
		/// Fields are compared in order using Field equality, so the same fields in another order
		/// are not equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == this)
			{
				return true;
			}
			var that = obj as Record;
			return that != null
				&& Name == that.Name
				&& Min == that.Min
				&& Max == that.Max
				&& fields.SequenceEqual(that.fields)
				&& Index == that.Index;
		}

		public override string ToString()
		{
            var b = new StringBuilder(100 * fields.Count);
			b.AppendFormat("Record [Name={0}", Name);
			if (Min == Max)
			{
				b.AppendFormat(", Occurs={0}", Min);
			}
			else
			{
				b.AppendFormat(", Min={0}, Max=", Min);
				// A Max of -1 is shown as Unlimited.
				if (Max == -1)
				{
					b.Append("Unlimited");
				}
				else
				{
					b.Append(Max);
				}
			}
			b.Append(", Fields=[");
			if (fields.Count > 0)
			{
				for (int i = 0; i < fields.Count; ++i)
				{
					b.Append(fields[i]);
					if (i + 1 < fields.Count)
					{
						b.Append(", ");
					}
				}
			}
			b.Append("]]");
			return b.ToString();
		}
	}
}
