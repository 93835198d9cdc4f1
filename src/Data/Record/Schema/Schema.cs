using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvteNex.ClientInterface.Data.Record.Schema
{
	/// <summary>
	/// Implementation of Schema.
	/// </summary>
	/// <since>4.7</since>
	internal sealed class Schema : ISchema
	{
		/// <summary>
		/// Index of records by name.
		/// </summary>
		private readonly IReadOnlyDictionary<string, int> indices;

		/// <summary>
		/// List of records.
		/// </summary>
		private readonly IReadOnlyList<IRecord> records;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="records">record list.</param>
		public Schema(IEnumerable<IRecord> records)
		{
			if (records == null)
			{
				throw new ArgumentNullException(nameof(records));
			}
            var recordsIndices = new Dictionary<string, int>();
			var wrappingRecords = new List<IRecord>();
			var numRecords = 0;
			foreach (var record in records)
			{
				// A duplicate record name makes Dictionary.Add throw ArgumentException. Later
				// lookups rely on names being unique.
				recordsIndices.Add(record.Name, numRecords);
				wrappingRecords.Add(record);
				++numRecords;
			}
			indices = recordsIndices;

			// FirstRecord and LastRecord are both null for a schema with no records.
			if (numRecords > 0)
			{
				FirstRecord = wrappingRecords[0];
				LastRecord = wrappingRecords[numRecords - 1];
			}
			else
			{
				FirstRecord = null;
				LastRecord = null;
			}
			this.records = wrappingRecords;
		}

		/// <summary>
		/// Record list.
		/// </summary>
		public IReadOnlyList<IRecord> Records
		{
			get { return records; }
		}

		/// <summary>
		/// First record in the schema.
		/// </summary>
		public IRecord FirstRecord { get; }

		/// <summary>
		/// Last record in the schema.
		/// </summary>
		public IRecord LastRecord { get; }

		/// <summary>
		/// Create a mutable model of the schema.
		/// </summary>
		/// <returns>IMutableRecordModel</returns>
		public Model.IMutableRecordModel CreateMutableModel()
		{
			return new Model.MutableRecordModel(this);
		}

		/// <summary>
		/// Get a record type by name.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <returns>Record.</returns>
		public IRecord GetRecord(string name)
		{
			if (name == null)
			{
				throw new ArgumentNullException(nameof(name));
			}
			if (!indices.TryGetValue(name, out int index))
			{
				throw new SchemaViolationException(string.Format("Unknown Record '{0}'.", name));
			}
			return records[index];
		}

		/// <summary>
		/// Create a model of the schema.
		/// </summary>
		/// <returns>schema model.</returns>
		public List<List<string>> CreateModel()
		{
            var model = new List<List<string>>(records.Count);
			// Every record must be a Record, or the cast throws.
			foreach (Record record in records)
			{
				var r = record.CreateModel();
				var min = record.Min;
				// A record with Min 0 adds no rows. A record with Min n adds n rows.
				if (min > 0)
				{
					model.Add(r);
					for (int i = 1; i < min; ++i)
					{
						// Each extra row is a separate copy, so editing one row never changes
						// another.
						model.Add(new List<string>(r));
					}
				}
			}
			return model;
		}

		/// <summary>
		/// JSON Serialization.
		/// </summary>
		/// <returns>JSON serialization of this schema.</returns>
		public string ToJSONString()
		{
			var b = new StringBuilder(100 * records.Count);
			b.Append("{ \"records\" : [ ");
			var numRecords = 0;
			foreach (var record in records)
			{
				// Every record must be a Record, or the cast throws.
				b.Append(((Record)record).ToJSONString());
				++numRecords;
				if (numRecords < records.Count)
				{
					b.Append(", ");
				}
			}
			if (numRecords > 0)
			{
				b.Append(" ");
			}
			b.Append("] }");
			return b.ToString();
		}

		public override int GetHashCode()
		{
			// Hash and equality depend only on the records in order.
			return HashCode.GetValueHashCode(records);
		}

		public override bool Equals(object obj)
		{
			if (obj == this)
			{
				return true;
			}
			var that = obj as Schema;
			return that != null
				&& records.SequenceEqual(that.records);
		}

		public override string ToString()
		{
			var b = new StringBuilder(100 * records.Count);
			b.Append("Schema [Records=[");
			if (records.Count > 0)
			{
				for (int i = 0; i < records.Count; ++i)
				{
					if (i > 0)
					{
						b.AppendFormat(", {0}", records[i]);
					}
					else
					{
						b.Append(records[i]);
					}
				}
			}
			b.Append("]]");
			return b.ToString();
		}
	}
}
