/*
 * Holds a fixed sequence of string fields that is copied once at construction and only read
 * afterwards. Equality and hashing are based on that field sequence, and structured readers over
 * the record are created on demand with caller-supplied metadata.
 */
namespace EvteNex.ClientInterface.Client.Content
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using EvteNex.ClientInterface.Client.Content.Metadata;
    using EvteNex.ClientInterface.Utils;

    /// <summary>
    /// An Object containing Fields making up a Record.
    /// </summary>
    /// <remarks>
    /// A record is a simple immutable collection of strings.
    /// </remarks>
#pragma warning disable CS0618 // Retain obsolescence for internal use
    [Obsolete("Since 6.0. RECORD topics are deprecated at this release and will be removed in a future release. Equivalent record based data manipulation can be achieved using the RECORD_V2 data type.", error: false)]
    internal class Record : IRecord
#pragma warning restore CS0618
    {
        public ReadOnlyCollection<string> Fields { get; private set; }

        /// <see cref="IRecord.Size"/>
        public int Size
        {
            // Size is the field count, so a record built from an empty sequence has Size 0.
            get { return Fields.Count; }
        }

        public Record(IEnumerable<string> fields)
        {
            // ToList copies the input, so later changes to the source list, such as further edits
            // in the RecordBuilder that produced it, do not reach this record.
            Fields = new ReadOnlyCollection<string>(fields.ToList());
        }

        public Record(params string [] fields) : this(new List<string>(fields))
        {
        }

        /// <see cref="IEnumerable{T}.GetEnumerator"/>
        public IEnumerator<string> GetEnumerator()
        {
            return Fields.GetEnumerator();
        }

        /// <see cref="IEnumerable.GetEnumerator"/>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <see cref="IRecord.Get"/>
        public string Get(int index)
        {
            try
            {
                // Indexing the read-only collection throws ArgumentOutOfRangeException when index
                // is negative or not below Size.
                return Fields[index];
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <see cref="IStructuredReader.CreateNewReader(IMRecord)"/>
        public IStructuredReader CreateNewReader(IMRecord metadata)
        {
            if (metadata == null)
            {
                // Only this overload checks metadata for null; the overload taking an empty-field
                // value passes it straight to the reader.
                throw new ArgumentException("Null metadata.");
            }
            return new RecordStructuredReader(this, metadata);
        }

        /// <see cref="IStructuredReader.CreateNewReader(IMRecord, string)"/>
        public IStructuredReader CreateNewReader(IMRecord metadata, string emptyFieldValue)
        {
            return new RecordStructuredReader(this, metadata, emptyFieldValue);
        }

        /// <see cref="object.Equals(object)"/>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            var rec = obj as Record;
            // Another object equals this one only if it is a Record with the same fields in the
            // same order, so ["a","b"] and ["b","a"] differ, and a different IRecord
            // implementation never matches.
            return rec != null && Fields.SequenceEqual(rec.Fields);
        }

        /// <see cref="object.GetHashCode"/>
        public override int GetHashCode()
        {
            return HashCode.Calculate(HashCode.INITIAL_HASH, Fields);
        }

        /// <see cref="object.ToString"/>
        public override string ToString()
        {
            return StringUtils.ToElementString(Fields.ToArray());
        }
    }
}
