using System;
using System.Globalization;
using System.Text;

namespace EvteNex.ClientInterface.Data.Record.Schema
{
	/// <summary>
	/// Implementation of Schema Field.
	/// </summary>
	/// <since>4.7</since>
	internal sealed class Field : IField
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="name">Field name.</param>
		/// <param name="type">Field type.</param>
		/// <param name="min">Minimum occurrences.</param>
		/// <param name="max">Maximum occurrences.</param>
		/// <param name="scale">Decimal scale.</param>
		/// <param name="index">Index of field.</param>
		public Field(string name, FieldType type, int min, int max, int scale, int index)
		{
			Name = name;
			Type = type;
			Min = min;
			Max = max;
			Scale = scale;
			Index = index;
		}

		/// <summary>
		/// The model value for a field.
		/// </summary>
		public string ModelValue
		{
			get
			{
				// These are the default values for a new model. Integers are "0", decimals are
				// zero padded to Scale places, and all other types are empty.
				switch (Type)
				{
					case FieldType.INTEGER: return "0";
					case FieldType.DECIMAL: return DecimalModelValue;
					default: return string.Empty;
				}
			}
		}

		/// <summary>
		/// The decimal model field value.
		/// </summary>
		private string DecimalModelValue
		{
			get
			{
				// Scales 1 to 3 are literals. Other scales are built, so scale 5 gives "0.00000".
				switch (Scale)
				{
					case 1: return "0.0";
					case 2: return "0.00";
					case 3: return "0.000";
					default:
						var b = new StringBuilder(Scale + 2).Append("0.");
						for (int i = 0; i < Scale; ++i)
						{
							b.Append('0');
						}
						return b.ToString();
				}
			}
		}

		/// <summary>
		/// Normalize a value.
		/// </summary>
		/// <param name="value">Value to normalize.</param>
		/// <returns>normalized value.</returns>
		public string Normalize(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(nameof(value));
			}
			switch (Type)
			{
				case FieldType.INTEGER:
					// The parsed value is written back in canonical form, so "+007" becomes "7".
					if (!int.TryParse(value, out int i))
					{
						throw new SchemaViolationException(string.Format("Invalid integer value '{0}'.", value));
					}
					return i.ToString();
				case FieldType.DECIMAL:
					if (!decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal d))
					{
						throw new SchemaViolationException(string.Format("Invalid decimal value '{0}'.", value));
					}
					// Output uses the invariant culture with exactly Scale decimal places. For
					// example, Scale 2 turns "1.5" into "1.50".
					var format = string.Format("F{0}", Scale);
					return d.ToString(format, CultureInfo.InvariantCulture);
				default:
					return value;
			}
		}

		/// <summary>
		/// Field name.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Field type.
		/// </summary>
		public FieldType Type { get; }

		/// <summary>
		/// Decimal scale.
		/// </summary>
		public int Scale { get; }

		/// <summary>
		/// Minimum number of occurrences.
		/// </summary>
		public int Min { get; }

		/// <summary>
		/// Maximum number of occurrences.
		/// </summary>
		public int Max { get; }

		/// <summary>
		/// Index of field definition in schema.
		/// </summary>
		public int Index { get; }

		/// <inheritdoc/>
		public bool IsVariable
		{
			// A field is variable when Min and Max differ. A Max of -1 means unlimited.
			get { return Min != Max; }
		}

        /// <summary>
        /// Get the absolute index of a field.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <returns>Absolute index.</returns>
        public int GetAbsoluteIndex(int index)
        {
            // The absolute index is Index plus the occurrence, so Index 3 with occurrence 2 gives
            // 5. A Max of -1 removes the upper bound.
            if (index < 0 || (Max != -1 && index >= Max))
            {
                throw new ArgumentOutOfRangeException(
                    nameof(index),
                    string.Format("Invalid index '{0}' for field '{1}'.", index, Name)
                );
            }
            return Index + index;
        }

		/// <summary>
		/// Get a JSON serialization of this field.
		/// </summary>
		/// <returns>JSON serialization.</returns>
		public string ToJSONString()
		{
			var b = new StringBuilder(100);
            // Double quotes in the name are escaped with a backslash. Other characters are written
            // as they are.
            b.Append("{ \"name\" : \"").Append(Name.Replace("\"", "\\\"")).Append("\", ");
            b.AppendFormat("\"type\" : \"{1}\"", Name, Type);
			// A fixed field is written with "occurs", a variable one with "min" and "max". Scale
			// is written only for decimals.
			if (Min == Max)
			{
                b.AppendFormat(", \"occurs\" : {0}", Min);
			}
			else
			{
                b.AppendFormat(", \"min\" : {0}, \"max\" : {1}", Min, Max);
			}
			if (Type == FieldType.DECIMAL)
			{
                b.AppendFormat(", \"scale\" : {0}", Scale);
			}
			b.Append(" }");
			return b.ToString();
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(
				Name.GetHashCode(),
				Type.GetHashCode(),
				Min.GetHashCode(),
				Max.GetHashCode(),
				Scale.GetHashCode(),
				Index.GetHashCode());
		}

		/// <summary>
		/// Equality compares all six properties, so identical fields at different indexes are not
		/// equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == this)
			{
				return true;
			}
			var that = obj as Field;
			return that != null
				&& Name == that.Name
				&& Type == that.Type
				&& Min == that.Min
				&& Max == that.Max
				&& Scale == that.Scale
				&& Index == that.Index;
		}

		public override string ToString()
		{
			var b = new StringBuilder(100);
			b.AppendFormat("Field [Name={0}, Type={1}", Name, Type);
			if (Min == Max)
			{
				b.AppendFormat(", Occurs={0}", Min);
			}
			else
			{
				b.AppendFormat(", Min={0}, Max={1}", Min, Max == -1 ? "Unlimited" : Max.ToString());
			}
			if (Type == FieldType.DECIMAL)
			{
				b.AppendFormat(", Scale={0}", Scale);
			}
			b.Append(']');
			return b.ToString();
		}
	}
}
