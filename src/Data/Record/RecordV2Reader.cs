using System.Collections.Generic;
using System.Text;

namespace EvteNex.ClientInterface.Data.Record
{

	/// <summary>
	/// Reader for Record V2.
	/// </summary>
	/// <since>4.7</since>
	internal sealed class RecordV2Reader
	{
		/// <summary>
		/// Read a byte array.
		/// </summary>
		/// <param name="bytes">Byte array.</param>
		/// <returns>Records.</returns>
		public List<List<string>> Read(byte[] bytes)
		{
			return Read(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// Read a byte array with offset and length.
		/// </summary>
		/// <param name="bytes">Byte array.</param>
		/// <param name="offset">Offset.</param>
		/// <param name="length">Length.</param>
		/// <returns>Records.</returns>
		public List<List<string>> Read(byte[] bytes, int offset, int length)
		{
			// An empty input gives no records, and a lone RECORD_MU gives one record with no
			// fields. These are the forms the writer uses for zero records and for a single empty
			// record.
			if (length == 0)
			{
				return new List<List<string>>();
			}
			if (length == 1 && bytes[offset] == RecordV2Utils.RECORD_MU)
			{
				return new List<List<string>>(1) { new List<string>() };
			}
			var records = new List<List<string>>();
			var fields = new List<string>();
			var startPos = offset;
			var end = offset + length;
			// process delimiters
			for (int pos = offset; pos < end; ++pos)
			{
				// Delimiters are single bytes below 0x80. Bytes inside a multi-byte UTF-8 sequence
				// are all 0x80 or above, so encoded text never matches a delimiter.
				if (bytes[pos] == RecordV2Utils.RECORD_DELIMITER)
				{
					ProcessRecordDelimiter(bytes, records, startPos, pos, fields);
					startPos = pos + 1;
				}
				else if (bytes[pos] == RecordV2Utils.FIELD_DELIMITER)
				{
					// process the field
					AddField(bytes, records, startPos, pos, fields);
					startPos = pos + 1;
				}
				// otherwise keep scanning
			}
			// ProcessEnd is needed because the last field and record have no closing delimiter.
			ProcessEnd(bytes, records, startPos, end, fields);
			return records;
		}

		private void ProcessRecordDelimiter(byte[] bytes, List<List<string>> records, int startPos, int endPos, List<string> fields)
		{
			bool skip = false;
			if (startPos < endPos)
			{
				skip = AddField(bytes, records, startPos, endPos, fields);
			}
			else
			{
				// A record delimiter straight after a field delimiter means a trailing empty
				// field. For example, "a<FD><RD>" gives ["a", ""].
				if (startPos > 0 && bytes[startPos - 1] == RecordV2Utils.FIELD_DELIMITER)
				{
					fields.Add(string.Empty);
				}
			}
			// When the record was a FIELD_MU marker, AddField has already added it.
			if (!skip)
			{
				records.Add(new List<string>(fields));
			}
			fields.Clear();
		}

		private void ProcessEnd(byte[] bytes, List<List<string>> records, int startPos, int endPos, List<string> fields)
		{
			if (endPos > startPos)
			{
				AddField(bytes, records, startPos, endPos, fields);
			}
			else
			{
				// Add remaining fields if there are no characters left in the field (happens if byte array ends in a FIELD_DELIMITER)
				// but not if a record delimiter
				var b = bytes[endPos - 1];
				// Input ending in a record delimiter yields a final empty record. Input ending in
				// a field delimiter yields a trailing empty field.
				if (b == RecordV2Utils.RECORD_DELIMITER)
				{
					records.Add(new List<string>());
				}
				else if (b == RecordV2Utils.FIELD_DELIMITER)
				{
					fields.Add(string.Empty);
				}
			}
			if (fields.Count > 0)
			{
				// Add last record
				records.Add(new List<string>(fields));
			}
		}

		private bool AddField(byte[] bytes, List<List<string>> records, int startPos, int endPos, List<string> fields)
		{
			var fieldLength = endPos - startPos;
			// A lone FIELD_MU as the first field stands for a record holding one empty string. It
			// is added straight to records, and true tells the caller to skip its own add.
			if (fields.Count == 0 && fieldLength == 1 && bytes[startPos] == RecordV2Utils.FIELD_MU)
			{
				records.Add(new List<string>(1) { string.Empty });
				return true;
			}
			var field = Encoding.UTF8.GetString(bytes, startPos, fieldLength);
			fields.Add(field);
			return false;
		}
	}
}
