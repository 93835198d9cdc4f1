using System;
using System.Collections.Generic;
using System.Text;

namespace EvteNex.ClientInterface.Data.Record
{
	/// <summary>
	/// Record V2 utilities.
	/// </summary>
	/// <since>4.7</since>
	internal static class RecordV2Utils
	{
		/// <summary>
		/// The delimiters and markers are control bytes below 0x80, so UTF-8 text bytes never equal
		/// them.
		/// </summary>
		public readonly static byte RECORD_DELIMITER = 0x01;
		public readonly static char RECORD_DELIMITER_CHAR = (char)RECORD_DELIMITER;
		public readonly static string RECORD_DELIMITER_STRING = RECORD_DELIMITER_CHAR.ToString();
		public readonly static byte FIELD_DELIMITER = 0x02;
		public readonly static char FIELD_DELIMITER_CHAR = (char)FIELD_DELIMITER;
		public readonly static string FIELD_DELIMITER_STRING = FIELD_DELIMITER_CHAR.ToString();
		public readonly static byte EMPTY_FIELD = 0x03;
		public readonly static char EMPTY_FIELD_CHAR = (char)EMPTY_FIELD;
		public readonly static string EMPTY_FIELD_STRING = EMPTY_FIELD_CHAR.ToString();
		/// <summary>
		/// RECORD_MU marks a single record with no fields. FIELD_MU marks a record whose only field
		/// is empty.
		/// </summary>
		public readonly static byte RECORD_MU = 0x04;
		public readonly static byte FIELD_MU = 0x05;
		/// <summary>
		/// The reader and writer hold no fields. One shared instance of each, created on first use,
		/// serves every call.
		/// </summary>
		private readonly static Lazy<RecordV2Reader> RECORD_READER = new Lazy<RecordV2Reader>(() => new RecordV2Reader());
		private readonly static Lazy<RecordV2Writer> RECORD_WRITER = new Lazy<RecordV2Writer>(() => new RecordV2Writer());

		public static string BytesToString(byte[] bytes, int offset, int length)
		{
			// The extra 50 characters leave room for the four-character tags that replace single
			// bytes.
			var stringBuilder = new StringBuilder(length + 50);
			for (int i = offset; i < offset + length; ++i)
			{
				var value = bytes[i];
				if (value == FIELD_DELIMITER)
				{
					stringBuilder.Append("<FD>");
				}
				else if (value == RECORD_DELIMITER)
				{
					stringBuilder.Append("<RD>");
				}
				else if (value == EMPTY_FIELD)
				{
					stringBuilder.Append("<EF>");
				}
				else if (value == FIELD_MU)
				{
					stringBuilder.Append("<FM>");
				}
				else if (value == RECORD_MU)
				{
					stringBuilder.Append("<RM>");
				}
				else
				{
					stringBuilder.Append((char)value);
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Compute the number of records defined in a byte array.
		/// </summary>
		/// <param name="bytes">Byte array.</param>
		/// <param name="offset">Offset into the array.</param>
		/// <param name="length">Length.</param>
		/// <returns>Number of records..</returns>
		public static int RecordCount(byte[] bytes, int offset, int length)
		{
			if (length == 0)
			{
				return 0;
			}
			// Only the first byte is checked for the marker. If it matches, the rest is not
			// scanned.
			if (bytes[offset] == RECORD_MU)
			{
				return 1;
			}
			// The count is one more than the number of record delimiters. For example,
			// "a<RD>b<RD>" counts 3, including the empty last record.
			int count = 1;
			for (int i = offset; i < offset + length; ++i)
			{
				if (bytes[i] == RECORD_DELIMITER)
				{
					++count;
				}
			}
			return count;
		}

		/// <summary>
		/// Compute the number of fields defined in a byte array, not incorporating record delimiters.
		/// </summary>
		/// <param name="bytes">Byte array.</param>
		/// <param name="offset">Offset into the array.</param>
		/// <param name="length">Length.</param>
		/// <returns>Number of fields.</returns>
		public static int FieldCount(byte[] bytes, int offset, int length)
		{
			if (length == 0)
			{
				return 0;
			}
			// Only the first byte is checked for the marker. If it matches, the rest is not
			// scanned.
			if (bytes[offset] == FIELD_MU)
			{
				return 1;
			}
			// The count is one more than the number of field delimiters. Record delimiters are not
			// treated as separators here.
			int count = 1;
			for (int i = offset; i < offset + length; ++i)
			{
				if (bytes[i] == FIELD_DELIMITER)
				{
					++count;
				}
			}
			return count;
		}

		/// <summary>
		/// Find the first delimiter following a start index.
		/// </summary>
		/// <param name="bytes">Byte array.</param>
		/// <param name="startIndex">Start index.</param>
		/// <param name="endIndex">End index.</param>
		/// <param name="delimiter">Delimiter value to find.</param>
		/// <returns>End of the record, or end index if not found.</returns>
		public static int FindDelimiter(byte[] bytes, int startIndex, int endIndex, byte delimiter)
		{
			for (int i = startIndex; i < endIndex; ++i)
			{
				if (bytes[i] == delimiter)
				{
					return i;
				}
			}
			// When no delimiter is found, endIndex is returned, so callers can use it as the end
			// of the last segment.
			return endIndex;
		}

		/// <summary>
		/// Returns true if a byte array representing a record at the specified offset and length denotes a single, empty field.
		/// </summary>
		/// <param name="bytes">Byte array.</param>
		/// <param name="offset">Offset.</param>
		/// <param name="length">Length.</param>
		/// <returns>True if the record identified is a single, empty field.</returns>
		public static bool RecordIsSingleEmptyField(byte[] bytes, int offset, int length)
		{
			// Both FIELD_MU and EMPTY_FIELD count as a single empty field.
			return length == 1 && (bytes[offset] == FIELD_MU || bytes[offset] == EMPTY_FIELD);
		}

		/// <summary>
		/// Returns true if a byte array represents a single, empty record at the specified offset and length.
		/// </summary>
		/// <param name="bytes">Byte array.</param>
		/// <param name="offset">Offset.</param>
		/// <param name="length">Length.</param>
		/// <returns>True if the record identified is a single, empty record.</returns>
		public static bool IsSingleEmptyRecord(byte[] bytes, int offset, int length)
		{
			return length == 1 && bytes[offset] == RECORD_MU;
		}

		public static List<List<string>> ReadRecords(byte[] bytes, int offset, int length)
		{
			return RECORD_READER.Value.Read(bytes, offset, length);
		}

		public static List<List<string>> ParseRecords(byte[] bytes)
		{
			return RECORD_READER.Value.Read(bytes);
		}

		public static byte[] RecordsToBytes(List<List<string>> records)
		{
			return RECORD_WRITER.Value.ToByteArray(records);
		}
	}
}
