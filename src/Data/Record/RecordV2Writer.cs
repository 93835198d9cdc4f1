/*
 * Serializes records of field strings to bytes, encoding text as UTF-8 and joining fields with
 * FIELD_DELIMITER and records with RECORD_DELIMITER. An empty list writes nothing. A single record
 * with no fields writes one RECORD_MU byte. A record holding exactly one empty string writes
 * FIELD_MU. ToByteArray collects Write's output in a memory stream.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace EvteNex.ClientInterface.Data.Record
{

	/// <summary>
	/// Record V2 writer.
	/// </summary>
	/// <since>4.7</since>
	internal sealed class RecordV2Writer
	{
		public byte[] ToByteArray(List<List<string>> records)
		{
			using (var stream = new MemoryStream())
			{
				Write(records, stream);
				return stream.ToArray();
			}
		}

		public void Write(List<List<string>> records, Stream output)
		{
			if (records.Count == 0)
			{
				return;
			}
			// This marker is needed because a lone empty record would otherwise write no bytes,
			// the same as an empty list; the reader turns a single RECORD_MU back into one empty
			// record.
			if (records.Count == 1 && records[0].Count == 0)
			{
				output.WriteByte(RecordV2Utils.RECORD_MU);
				return;
			}
			WriteRecords(records, output);
		}

		private void WriteRecords(List<List<string>> records, Stream output)
		{
			bool writeRecordDelimiter = false;
			foreach (var record in records)
			{
				if (writeRecordDelimiter)
				{
					output.WriteByte(RecordV2Utils.RECORD_DELIMITER);
				}
				else
				{
					writeRecordDelimiter = true;
				}
				// One empty field would otherwise produce no bytes. The reader turns a lone
				// FIELD_MU at the start of a record into a record holding one empty string.
				if (record.Count == 1 && record[0] == string.Empty)
				{
					output.WriteByte(RecordV2Utils.FIELD_MU);
				}
				else
				{
					bool writeFieldDelimiter = false;
					foreach (var field in record)
					{
						if (writeFieldDelimiter)
						{
							output.WriteByte(RecordV2Utils.FIELD_DELIMITER);
						}
						else
						{
							writeFieldDelimiter = true;
						}
						// A null field writes no bytes, so it reads back as an empty string
						// between its delimiters.
						if (field != null)
						{
							var buffer = Encoding.UTF8.GetBytes(field);
							output.Write(buffer, 0, buffer.Length);
						}
					}
				}
			}
		}
	}
}
