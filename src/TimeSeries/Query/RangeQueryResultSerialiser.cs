/*
 * Encodes and decodes a range query result as its value type name, the selected count, a record
 * count and then tagged records. For a non-empty result, Write first scans all events for the
 * smallest sequence and timestamp and for authors that occur more than once. It then writes one
 * offsets record and one author-code record per repeated author, ahead of the events. Each event
 * stores its metadata as differences from those offsets, with a repeated author replaced by a
 * short byte code. ReadUnchecked applies the records in stream order, so offsets and codes must
 * come before the events that depend on them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using EvteNex.ClientInterface.Client.Features.TimeSeries;
using EvteNex.ClientInterface.Data;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.TimeSeries.Query
{
    /// <summary>
    /// A serialiser for <see cref="RangeQueryResult"/>.
    /// </summary>
    internal sealed class RangeQueryResultSerialiser : AbstractSerialiser<RangeQueryResult>
    {
        /// <summary>
        /// Turns the type name read from the stream back into a data type in ReadUnchecked; Write
        /// uses only the result's own type name.
        /// </summary>
        private readonly IDataTypes dataTypes;

        public RangeQueryResultSerialiser(IDataTypes dataTypes)
        {
            this.dataTypes = dataTypes;
        }

        /// <summary>
        /// Writes the type name and selected count, then a record count and the records; with no
        /// events it writes a record count of 0 and nothing more, which ReadUnchecked reads back as
        /// an empty list.
        /// </summary>
        public override void Write(Stream output, RangeQueryResult value)
        {
            EncodedDataCodec.WriteString(output, value.ValueDataType.TypeName);
            EncodedDataCodec.WriteInt64(output, value.SelectedCount);

            // Events must be a ReadOnlyCollection at run time, otherwise this cast throws
            // InvalidCastException.
            var entries = (ReadOnlyCollection<IEvent<IBytes>>) value.Events;

            if (entries.Count == 0)
            {
                EncodedDataCodec.WriteInt32(output, 0);
                return;
            }

            // One pass over all events yields both the minimum sequence and timestamp and the set
            // of authors seen more than once.
            var minimums = CalculateMinimums(entries);
            var metadataOffsets = minimums.Offsets;
            var repeatAuthors = minimums.RepeatAuthors;

            // The count covers every record that follows; for example, 3 events with 2 repeated
            // authors give 3 + 1 offsets record + 2 author records = 6, so the reader's loop
            // consumes exactly these records.
            EncodedDataCodec.WriteInt32(output, entries.Count + 1 + repeatAuthors.Count);
            // Author codes and the offsets record are written before any event so the reader
            // already holds them when it decodes event metadata.
            var authorEncodings = WriteAuthorEncodings(output, repeatAuthors);
            WriteMetadataOffsets(output, metadataOffsets);

            foreach (var entry in entries)
            {
                if (entry.IsEditEvent)
                {
                    EncodedDataCodec.WriteByte(output, (byte) EventType.EDIT_EVENT);
                    // An edit event carries its original metadata first and its current metadata
                    // second, the order ReadEditEvent reads them in.
                    WriteMetadata(output, entry.OriginalMetadata, metadataOffsets, authorEncodings);
                }
                else
                {
                    // An original event carries a single metadata block, which the reader uses as
                    // both its current and its original metadata.
                    EncodedDataCodec.WriteByte(output, (byte) EventType.ORIGINAL_EVENT);
                }

                WriteMetadata(output, entry.Metadata, metadataOffsets, authorEncodings);

                var entryValue = entry.Value;
                // The length prefix tells the reader how many bytes belong to this entry's value.
                EncodedDataCodec.WriteInt32(output, entryValue.Length);
                entryValue.CopyTo(output);
            }
        }

        /// <summary>
        /// Decodes the layout produced by Write. Offsets and author codes apply only to events that
        /// come after them in the stream; an event read before any offsets record is decoded
        /// against offsets of 0.
        /// </summary>
        protected override RangeQueryResult ReadUnchecked(Stream input)
        {
            // Read value type
            var valueDataType = dataTypes.Get(EncodedDataCodec.ReadString(input));

            // Read matching message count
            var selectedCount = EncodedDataCodec.ReadInt64(input);

            // A negative selected count or record count can only come from corrupt input, so both
            // are rejected with InvalidDataException.
            if (selectedCount < 0)
            {
                throw new InvalidDataException($"Selected count of {selectedCount} is invalid.");
            }

            // Starts with zero offsets and an empty code table; METADATA_OFFSETS and
            // AUTHOR_ENCODING records replace or extend them as they are read.
            var metadataOffsets = new Offsets(0, 0);
            var authorCodes = new Dictionary<IBytes, string>();

            var events = new List<IEvent<IBytes>>();
            var entryCount = EncodedDataCodec.ReadInt32(input);
            
            if (entryCount < 0)
            {
                throw new InvalidDataException($"Invalid entry length of {entryCount}.");
            }
            
            for (var i = 0; i < entryCount; i++)
            {
                var flag = (EventType)EncodedDataCodec.ReadByte(input);
                switch (flag)
                {
                    case EventType.ORIGINAL_EVENT:
                        events.Add(ReadOriginalEvent(input, metadataOffsets, authorCodes));
                        break;
                        
                    case EventType.EDIT_EVENT:
                        events.Add(ReadEditEvent(input, metadataOffsets, authorCodes));
                        break;
                        
                    case EventType.METADATA_OFFSETS:
                        metadataOffsets = ReadMetadataOffsets(input);
                        break;
                        
                    case EventType.AUTHOR_ENCODING:
                        ReadAuthorEncoding(input, authorCodes);
                        break;

                    // Tag bytes 4 to 255 match no record type, so decoding stops with
                    // InvalidDataException.
                    default:
                        throw new InvalidDataException($"Invalid event type {(byte) flag}.");
                }
            }

            return new RangeQueryResult(
                valueDataType, selectedCount, new ReadOnlyCollection<IEvent<IBytes>>(events));
        }

        private IEvent<IBytes> ReadOriginalEvent(
            Stream input, Offsets offsets, Dictionary<IBytes, string> codeToAuthor)
        {
            var metadata = ReadMetadata(input, offsets, codeToAuthor);
            var entryValue = EncodedDataCodec.ReadBytes(input);

            var value = new Bytes(entryValue, 0, entryValue.Length);
            return Event<IBytes>.Create(metadata, metadata, value);
        }

        private IEvent<IBytes> ReadEditEvent(
            Stream input, Offsets offsets, Dictionary<IBytes, string> codeToAuthor)
        {
            var originalMetadata = ReadMetadata(input, offsets, codeToAuthor);
            var metadata = ReadMetadata(input, offsets, codeToAuthor);

            var entryValue = EncodedDataCodec.ReadBytes(input);

            var value = new Bytes(entryValue, 0, entryValue.Length);
            return Event<IBytes>.Create(metadata, originalMetadata, value);
        }

        /// <summary>
        /// Writes sequence and timestamp as differences from the offsets; for example, sequences
        /// 100, 101 and 105 with offset 100 are written as 0, 1 and 5. A repeated author is written
        /// as its byte code, any other author as its string.
        /// </summary>
        private void WriteMetadata(
            Stream output, IEventMetadata value, Offsets offsets, Dictionary<string, byte[]> authorToCode)
        {
            EncodedDataCodec.WriteInt64(output, value.Sequence - offsets.Sequence);
            EncodedDataCodec.WriteInt64(output, value.Timestamp - offsets.Timestamp);

            if (authorToCode.TryGetValue(value.Author, out var code))
            {
                EncodedDataCodec.WriteBytes(output, code);
            }
            else
            {
                EncodedDataCodec.WriteString(output, value.Author);
            }
        }

        /// <summary>
        /// Reverses WriteMetadata by adding the offsets back with checked addition. The author
        /// field is read as bytes and looked up in the code table; when no code matches, or the
        /// code maps to null, the bytes are decoded as UTF-8 text.
        /// </summary>
        private IEventMetadata ReadMetadata(Stream input, Offsets offsets, Dictionary<IBytes, string> codeToAuthor)
        {
            var sequence = AddExactIO(EncodedDataCodec.ReadInt64(input), offsets.Sequence);
            var timestamp = AddExactIO(EncodedDataCodec.ReadInt64(input), offsets.Timestamp);

            var rawAuthor = EncodedDataCodec.ReadBytes(input);
            var authorRef = new Bytes(rawAuthor, 0, rawAuthor.Length);
            if (!codeToAuthor.TryGetValue(authorRef, out var author) || author is null)
            {
                author = Encoding.UTF8.GetString(rawAuthor);
            }

            return new EventMetadata(sequence, timestamp, author);
        }

        private void WriteMetadataOffsets(Stream output, Offsets offsets)
        {
            EncodedDataCodec.WriteByte(output, (byte) EventType.METADATA_OFFSETS);
            EncodedDataCodec.WriteInt64(output, offsets.Sequence);
            EncodedDataCodec.WriteInt64(output, offsets.Timestamp);
        }

        private Offsets ReadMetadataOffsets(Stream input)
        {
            // Only the sequence offset must be non-negative; the timestamp offset is accepted at
            // any value.
            var metaSequenceOffset = EncodedDataCodec.ReadInt64(input);
            if (metaSequenceOffset < 0)
            {
                throw new InvalidDataException($"Negative offset sequence {metaSequenceOffset}.");
            }

            var metaTimeOffset = EncodedDataCodec.ReadInt64(input);
            return new Offsets(metaSequenceOffset, metaTimeOffset);
        }

        /// <summary>
        /// Assigns each repeated author the next code, in the set's sorted order, and writes one
        /// AUTHOR_ENCODING record per author. The returned map is what WriteMetadata consults.
        /// </summary>
        private Dictionary<string, byte[]> WriteAuthorEncodings(
            Stream output, IReadOnlyCollection<string> repeatAuthors)
        {
            var authorCodes = new Dictionary<string, byte[]>();

            var code = new byte[0];
            foreach (var author in repeatAuthors)
            {
                authorCodes.Add(author, code);

                EncodedDataCodec.WriteByte(output, (byte) EventType.AUTHOR_ENCODING);
                EncodedDataCodec.WriteBytes(output, code);
                EncodedDataCodec.WriteString(output, author);

                code = NextAuthorCode(code);
            }

            return authorCodes;
        }

        /// <summary>
        /// Treats the code as a little-endian counter whose length grows when it wraps: the empty
        /// code is followed by {0}, {1} … {255}, then {0,0}, {1,0} … {255,0}, {0,1} … {255,255},
        /// then {0,0,0}. Codes stay distinct, and the first 257 authors need at most one byte.
        /// </summary>
        private byte[] NextAuthorCode(byte[] code)
        {
            // Works on a copy because the previous code array is already stored in the author map
            // and must not change.
            var next = new byte[code.Length];
            Array.Copy(code, next, code.Length);

            for (var i = 0; i < next.Length; i++)
            {
                var incremented = ++next[i];
                if (incremented != 0)
                {
                    return next;
                }
            }

            return new byte[next.Length + 1];
        }

        private void ReadAuthorEncoding(Stream input, Dictionary<IBytes, string> codeToAuthor)
        {
            // Dictionary.Add throws ArgumentException if the same code is announced twice.
            var codeRaw = EncodedDataCodec.ReadBytes(input);
            var codeRef = new Bytes(codeRaw, 0, codeRaw.Length);

            var author = EncodedDataCodec.ReadString(input);

            codeToAuthor.Add(codeRef, author);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private long AddExactIO(long x, long y)
        {
            try
            {
                return checked(x + y);
            }
            catch (OverflowException e)
            {
                throw new InvalidDataException(e.Message, e);
            }
        }

        /// <summary>
        /// Calculates the <see cref="Minimums" /> for the given collection. This will result in a tighter
        /// encoding of metadata. Also collects the authors that occur more than once.
        /// </summary>
        /// <param name="events">events to be scanned</param>
        /// <returns>new <see cref="Minimums"/> updated with the given data</returns>
        private Minimums CalculateMinimums(ReadOnlyCollection<IEvent<IBytes>> events)
        {
            var minimums = Minimums.IDENTITY;

            foreach (var e in events)
            {
                minimums = minimums.AccumulateMinimums(e);
            }

            return minimums;
        }
        /// <summary>
        /// Minimum sequence and timestamp, subtracted from event metadata to shorten its encoding.
        /// </summary>
        private sealed class Offsets
        {
            /// <summary>
            /// Starting value for the minimum scan: every real sequence and timestamp is at most
            /// long.MaxValue, so the first event replaces both values.
            /// </summary>
            public static readonly Offsets IDENTITY =
                new Offsets(long.MaxValue, long.MaxValue);

            public long Sequence { get; }

            public long Timestamp { get; }

            public Offsets(long sequence, long timestamp)
            {
                Sequence = sequence;
                Timestamp = timestamp;
            }

            /// <summary>
            /// Returns the same instance when nothing changed, avoiding an allocation for each
            /// event that does not lower a minimum.
            /// </summary>
            private Offsets With(long sequence, long timestamp)
            {
                if (sequence == Sequence && timestamp == Timestamp)
                {
                    return this;
                }

                return new Offsets(sequence, timestamp);
            }

            /// <summary>
            /// Return a new <see cref="Offsets" /> with values updated by the given element
            /// </summary>
            /// <param name="element">element with data to be accumulated</param>
            /// <returns>new <see cref="Offsets" /> with values updated</returns>
            public Offsets AccumulateMinimums(IEvent<IBytes> element)
            {
                // Both current and original metadata count towards the minimums, because edit
                // events also write their original metadata relative to these offsets.
                var metadata = element.Metadata;
                var originalMetadata = element.OriginalMetadata;

                return With(
                    System.Math.Min(Sequence, System.Math.Min(metadata.Sequence, originalMetadata.Sequence)),
                    System.Math.Min(Timestamp, System.Math.Min(metadata.Timestamp, originalMetadata.Timestamp)));
            }
        }

        /// <summary>
        /// Tracks minimum offsets of seen metadata, as well as which authors are seen repeatedly.
        /// </summary>
        private sealed class Minimums
        {
            /// <summary>
            /// Shared by IDENTITY as both sets; it is never modified, because WithAuthor copies
            /// into a new set before adding.
            /// </summary>
            private static readonly SortedSet<string> EMPTY_SET =
                new SortedSet<string>();

            public static readonly Minimums IDENTITY =
                new Minimums(Offsets.IDENTITY, EMPTY_SET, EMPTY_SET);

            /// <summary>
            /// Authors seen at least once; RepeatAuthors holds the subset seen at least twice.
            /// </summary>
            private readonly IReadOnlyCollection<string> authors;

            public Offsets Offsets { get; }

            public IReadOnlyCollection<string> RepeatAuthors { get; }

            public Minimums(
                Offsets offsets, IReadOnlyCollection<string> authors, IReadOnlyCollection<string> repeatAuthors)
            {
                Offsets = offsets;
                RepeatAuthors = repeatAuthors;
                this.authors = authors;
            }

            /// <summary>
            /// Moves an author from unseen to seen, or from seen to repeated. The affected set is
            /// copied so that earlier Minimums instances stay unchanged.
            /// </summary>
            private Minimums WithAuthor(string author)
            {
                if (authors.Contains(author))
                {
                    if (RepeatAuthors.Contains(author))
                    {
                        return this;
                    }

                    return new Minimums(Offsets, authors, new SortedSet<string>(RepeatAuthors) {author});
                }

                return new Minimums(Offsets, new SortedSet<string>(authors) {author}, RepeatAuthors);
            }

            private Minimums WithOffsets(Offsets offsets)
            {
                if (offsets.Sequence == Offsets.Sequence && offsets.Timestamp == Offsets.Timestamp)
                {
                    return this;
                }

                return new Minimums(offsets, authors, RepeatAuthors);
            }

            /// <summary>
            /// Return a new <see cref="Minimums" /> with values updated by the given element
            /// </summary>
            /// <param name="element">element with data to be accumulated</param>
            /// <returns>new <see cref="Minimums" /> with values updated</returns>
            public Minimums AccumulateMinimums(IEvent<IBytes> element)
            {
                // Counts both authors of every event, so an author named in both the current and
                // the original metadata of a single event already counts as repeated and receives
                // a code.
                return WithOffsets(Offsets.AccumulateMinimums(element))
                    .WithAuthor(element.Metadata.Author)
                    .WithAuthor(element.OriginalMetadata.Author);
            }
        }

        /// <summary>
        /// The implicit values 0 to 3 are the tag bytes on the wire, so reordering or inserting
        /// members changes the format.
        /// </summary>
        private enum EventType : byte
        {
            ORIGINAL_EVENT,
            EDIT_EVENT,
            METADATA_OFFSETS,
            AUTHOR_ENCODING
        }
    }
}
