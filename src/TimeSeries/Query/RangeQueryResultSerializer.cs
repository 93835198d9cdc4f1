/*
 * Encodes a range query result compactly and decodes it again. Writing first scans all events to
 * find the smallest sequence and timestamp and the authors seen more than once. It then writes the
 * value type name, the selected count, an entry count, a record per repeated author giving it a
 * short byte code, a record holding the minimums, and a record per event whose metadata is stored
 * as differences from those minimums, with authors replaced by codes where possible. Reading
 * handles the records in stream order, so codes and offsets must come before the events that use
 * them.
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
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.TimeSeries.Query
{
    /// <summary>
    /// A layered compression serializer for <see cref="RangeQueryResult"/>.
    /// </summary>
    internal sealed class RangeQueryResultSerializer : AbstractSerializer<RangeQueryResult>
    {
        /// <summary>
        /// Record type markers, used directly by the writer and, through the EventType enum, by the
        /// reader.
        /// </summary>
        private const byte ORIGINAL_EVENT_TYPE = 0;
        private const byte EDIT_EVENT_TYPE = 1;
        private const byte METADATA_OFFSETS_TYPE = 2;
        private const byte AUTHOR_ENCODING_TYPE = 3;

        /// <summary>
        /// Used only when reading, to turn the written type name back into a data type.
        /// </summary>
        private readonly IDataTypes dataTypes;

        /// <summary>
        /// Initializes a new serializer.
        /// </summary>
        /// <param name="dataTypes">The set of data types to accept value data type strings from.</param>
        public RangeQueryResultSerializer(IDataTypes dataTypes)
        {
            this.dataTypes = dataTypes;
        }

        public override void Write(Stream output, RangeQueryResult value)
        {
            EncodedDataCodec.WriteString(output, value.ValueDataType.TypeName);
            EncodedDataCodec.WriteInt64(output, value.SelectedCount);

            ReadOnlyCollection<IEvent<IBytes>> events = value.Events;
            // With no events, only a zero entry count is written, so no offsets record exists and
            // the reader keeps its default zero offsets.
            if (events.Count == 0)
            {
                EncodedDataCodec.WriteInt32(output, 0);
                return;
            }

            Minimums minimums = CalculateMinimums(events);
            Offsets offsets = minimums.Offsets;
            IReadOnlyCollection<string> repeatAuthors = minimums.RepeatAuthors;

            // The count covers every record that follows. For example, 3 events with 2 repeated
            // authors gives 3 + 1 + 2 = 6, and the reader loops exactly that many times.
            EncodedDataCodec.WriteInt32(output, events.Count + 1 /* for the offsets */ + repeatAuthors.Count);

            // Author codes and offsets are written before any event because the reader applies
            // them only to events that come after them.
            Dictionary<string, byte[]> authorToCode = WriteAuthorEncodings(output, repeatAuthors);
            WriteMetadataOffsets(output, offsets);

            foreach (IEvent<IBytes> evt in events)
            {
                if (evt.IsEditEvent)
                {
                    EncodedDataCodec.WriteByte(output, EDIT_EVENT_TYPE);
                    // For edits, the original metadata goes before the event's own metadata, and
                    // ReadEditEvent reads two blocks in that position.
                    WriteMetadata(output, evt.OriginalMetadata, offsets, authorToCode);
                }
                else
                {
                    EncodedDataCodec.WriteByte(output, ORIGINAL_EVENT_TYPE);
                }

                WriteMetadata(output, evt.Metadata, offsets, authorToCode);

                IBytes eventValue = evt.Value;
                // The value is written as a 32-bit length followed by its raw bytes, which the
                // reader takes back as one array with ReadBytes.
                EncodedDataCodec.WriteInt32(output, eventValue.Length);
                eventValue.CopyTo(output);
            }
        }

        protected override RangeQueryResult ReadUnchecked(Stream input)
        {
            IDataType valueDataType = dataTypes.Get(EncodedDataCodec.ReadString(input));
            long selectedCount = EncodedDataCodec.ReadInt64(input);
            // A negative count is rejected before any entries are read.
            if (selectedCount < 0)
            {
                throw new InvalidDataException(
                    String.Format("Selected count of {0} is invalid.", selectedCount));
            }

            // Offsets of zero apply until a METADATA_OFFSETS record is seen, and author codes are
            // collected as AUTHOR_ENCODING records arrive.
            Offsets offsets = new Offsets(0L, 0L);
            Dictionary<IBytes, string> codeToAuthor = new Dictionary<IBytes, string>();

            int entryCount = EncodedDataCodec.ReadInt32(input);
            if (entryCount < 0)
            {
                throw new InvalidDataException(
                    String.Format("Invalid entry length of {0}.", entryCount));
            }

            List<IEvent<IBytes>> events = new List<IEvent<IBytes>>();
            for (int i = 0; i < entryCount; i++)
            {
                // The byte is cast to the enum; a value outside the four markers reaches the
                // default branch and fails.
                EventType eventType = (EventType)EncodedDataCodec.ReadByte(input);
                switch (eventType)
                {
                    case EventType.ORIGINAL_EVENT:
                        events.Add(ReadOriginalEvent(input, offsets, codeToAuthor));
                        break;
                    case EventType.EDIT_EVENT:
                        events.Add(ReadEditEvent(input, offsets, codeToAuthor));
                        break;
                    case EventType.METADATA_OFFSETS:
                        // A later offsets record replaces the earlier one for all events that
                        // follow it.
                        offsets = ReadMetadataOffsets(input);
                        break;
                    case EventType.AUTHOR_ENCODING:
                        ReadAuthorEncoding(input, codeToAuthor);
                        break;
                    default:
                        throw new InvalidDataException(String.Format("Invalid event type {0}.", (byte)eventType));
                }
            }

            return new RangeQueryResult(
                valueDataType,
                selectedCount,
                new ReadOnlyCollection<IEvent<IBytes>>(events));
        }

        private IEvent<IBytes> ReadOriginalEvent(
            Stream input,
            Offsets offsets,
            Dictionary<IBytes, string> codeToAuthor)
        {
            IEventMetadata metadata = ReadMetadata(input, offsets, codeToAuthor);
            byte[] valueBytes = EncodedDataCodec.ReadBytes(input);
            Bytes value = new Bytes(valueBytes, 0, valueBytes.Length);
            // Original events use their single metadata block in both positions.
            return Event<IBytes>.Create(metadata, metadata, value);
        }

        private IEvent<IBytes> ReadEditEvent(
            Stream input,
            Offsets offsets,
            Dictionary<IBytes, string> codeToAuthor)
        {
            IEventMetadata originalMetadata = ReadMetadata(input, offsets, codeToAuthor);
            IEventMetadata metadata = ReadMetadata(input, offsets, codeToAuthor);
            byte[] valueBytes = EncodedDataCodec.ReadBytes(input);
            Bytes value = new Bytes(valueBytes, 0, valueBytes.Length);
            return Event<IBytes>.Create(metadata, originalMetadata, value);
        }

        private void WriteMetadata(
            Stream output,
            IEventMetadata value,
            Offsets offsets,
            Dictionary<string, byte[]> authorToCode)
        {
            // Stored values are differences from the minimums, so they are never negative. For
            // example, sequences 100, 101 and 105 give offset 100 and stored deltas 0, 1 and 5.
            EncodedDataCodec.WriteInt64(output, value.Sequence - offsets.Sequence);
            EncodedDataCodec.WriteInt64(output, value.Timestamp - offsets.Timestamp);

            byte[] authorCode;
            // Repeated authors are written as their short code; all others are written in full as
            // a string.
            if (authorToCode.TryGetValue(value.Author, out authorCode))
            {
                EncodedDataCodec.WriteBytes(output, authorCode);
            }
            else
            {
                EncodedDataCodec.WriteString(output, value.Author);
            }
        }

        private IEventMetadata ReadMetadata(
            Stream input,
            Offsets offsets,
            Dictionary<IBytes, string> codeToAuthor)
        {
            // AddExactIO turns an overflowing sum of a corrupt delta and offset into
            // InvalidDataException instead of a wrapped value.
            long sequence = AddExactIO(EncodedDataCodec.ReadInt64(input), offsets.Sequence);
            long timestamp = AddExactIO(EncodedDataCodec.ReadInt64(input), offsets.Timestamp);

            // The author field is read as raw bytes. If those bytes match a known code, the mapped
            // name is used; otherwise they are decoded as UTF-8 text.
            byte[] authorBytes = EncodedDataCodec.ReadBytes(input);
            Bytes author = new Bytes(authorBytes, 0, authorBytes.Length);
            string authorStr;
            if (!codeToAuthor.TryGetValue(author, out authorStr) || authorStr == null)
            {
                authorStr = Encoding.UTF8.GetString(authorBytes);
            }

            return new EventMetadata(sequence, timestamp, authorStr);
        }

        private void WriteMetadataOffsets(Stream output, Offsets offsets)
        {
            EncodedDataCodec.WriteByte(output, METADATA_OFFSETS_TYPE);
            EncodedDataCodec.WriteInt64(output, offsets.Sequence);
            EncodedDataCodec.WriteInt64(output, offsets.Timestamp);
        }

        private Offsets ReadMetadataOffsets(Stream input)
        {
            long sequenceOffset = EncodedDataCodec.ReadInt64(input);
            // Only a negative sequence offset is rejected; the timestamp offset may be negative.
            if (sequenceOffset < 0)
            {
                throw new InvalidDataException("Negative offset sequence " + sequenceOffset + ".");
            }

            long timestampOffset = EncodedDataCodec.ReadInt64(input);
            return new Offsets(sequenceOffset, timestampOffset);
        }

        private Dictionary<string, byte[]> WriteAuthorEncodings(Stream output, IReadOnlyCollection<string> repeatAuthors)
        {
            Dictionary<string, byte[]> authorToCode = new Dictionary<string, byte[]>();

            // Codes start from the empty array and are handed out in the set's sorted order, with
            // each author taking the next code from NextAuthorCode.
            byte[] authorCode = new byte[0];
            foreach (string author in repeatAuthors)
            {
                authorToCode.Add(author, authorCode);
                EncodedDataCodec.WriteByte(output, AUTHOR_ENCODING_TYPE);
                EncodedDataCodec.WriteBytes(output, authorCode);
                EncodedDataCodec.WriteString(output, author);
                authorCode = NextAuthorCode(authorCode);
            }

            return authorToCode;
        }

        /// <summary>
        /// Treats the code as a little-endian counter over its bytes: the first byte that does not
        /// wrap to zero ends the increment, and when every byte wraps, a zeroed array one byte
        /// longer is returned. Trace: {} gives {0}; {0} to {255} step upward; {255} gives {0,0};
        /// then {1,0} follows, and {255,0} gives {0,1}, so each code is distinct.
        /// </summary>
        private byte[] NextAuthorCode(byte[] code)
        {
            // Working on a copy leaves the code already stored in authorToCode unchanged.
            byte[] codeCopy = new byte[code.Length];
            Array.Copy(code, codeCopy, code.Length);

            for (int i = 0; i < codeCopy.Length; i++)
            {
                ref byte b = ref codeCopy[i];
                b = (byte) ((b + 1));
                if (b != 0)
                {
                    return codeCopy;
                }
            }

            return new byte[codeCopy.Length + 1];
        }

        private void ReadAuthorEncoding(Stream input, Dictionary<IBytes, string> codeToAuthor)
        {
            byte[] authorBytes = EncodedDataCodec.ReadBytes(input);
            Bytes author = new Bytes(authorBytes, 0, authorBytes.Length);
            string authorStr = EncodedDataCodec.ReadString(input);
            // Add throws if the same code appears twice in one stream.
            codeToAuthor.Add(author, authorStr);
        }

        /// <summary>
        /// Wraps the overflow exception so that malformed input surfaces as InvalidDataException,
        /// like the other read errors here.
        /// </summary>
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

        private Minimums CalculateMinimums(ReadOnlyCollection<IEvent<IBytes>> events)
        {
            // The fold starts from IDENTITY, whose offsets are long.MaxValue and whose author sets
            // are empty.
            Minimums minimums = Minimums.IDENTITY;
            foreach (IEvent<IBytes> element in events)
            {
                minimums = minimums.AccumulateMinimums(element);
            }

            return minimums;
        }

        private sealed class Offsets
        {
            /// <summary>
            /// Starting point for the running minimum; long.MaxValue is at least as large as any
            /// value, so the first Math.Min takes the event's values.
            /// </summary>
            public static readonly Offsets IDENTITY = new Offsets(long.MaxValue, long.MaxValue);

            public long Sequence { get; }

            public long Timestamp { get; }

            public Offsets(long sequence, long timestamp)
            {
                this.Sequence = sequence;
                this.Timestamp = timestamp;
            }

            private Offsets With(long sequence, long timestamp)
            {
                if (sequence == this.Sequence && timestamp == this.Timestamp)
                {
                    // Returning the same instance when nothing changed avoids an allocation for
                    // each event.
                    return this;
                }

                return new Offsets(sequence, timestamp);
            }

            public Offsets AccumulateMinimums(IEvent<IBytes> element)
            {
                IEventMetadata metadata = element.Metadata;
                IEventMetadata originalMetadata = element.OriginalMetadata;
                // Both the current and the original metadata count towards the minimum, since edit
                // events write both blocks as deltas from these offsets.
                return this.With(
                    Math.Min(
                        this.Sequence,
                        Math.Min(metadata.Sequence, originalMetadata.Sequence)),
                    Math.Min(
                        this.Timestamp,
                        Math.Min(metadata.Timestamp, originalMetadata.Timestamp)));
            }
        }

        private sealed class Minimums
        {
            /// <summary>
            /// Shared empty set used by IDENTITY; each change builds a new SortedSet instead of
            /// modifying an existing one, so IDENTITY stays empty across calls.
            /// </summary>
            private static readonly SortedSet<string> EMPTY_SET = new SortedSet<string>();

            public static readonly Minimums IDENTITY = new Minimums(Offsets.IDENTITY, EMPTY_SET, EMPTY_SET);

            public Offsets Offsets { get; }

            /// <summary>
            /// Every author seen so far; RepeatAuthors holds those seen at least twice.
            /// </summary>
            private readonly IReadOnlyCollection<string> authors;
            public IReadOnlyCollection<string> RepeatAuthors { get; }

            public Minimums(
                Offsets offsets,
                IReadOnlyCollection<string> authors,
                IReadOnlyCollection<string> repeatAuthors)
            {
                this.Offsets = offsets;
                this.RepeatAuthors = repeatAuthors;
                this.authors = authors;
            }

            private Minimums WithAuthor(string author)
            {
                // The first sighting adds the author to authors, the second adds it to
                // RepeatAuthors, and later ones change nothing.
                if (authors.Contains(author))
                {
                    if (RepeatAuthors.Contains(author))
                    {
                        return this;
                    }
                    else
                    {
                        return new Minimums(
                            this.Offsets,
                            authors,
                            new SortedSet<string>(RepeatAuthors)
                            {
                                author
                            });
                    }
                }

                return new Minimums(
                    this.Offsets,
                    new SortedSet<string>(authors)
                    {
                        author
                    },
                    RepeatAuthors);
            }

            private Minimums WithOffsets(Offsets offsets)
            {
                if (offsets.Sequence == this.Offsets.Sequence && offsets.Timestamp == this.Offsets.Timestamp)
                {
                    return this;
                }

                return new Minimums(offsets, authors, RepeatAuthors);
            }

            public Minimums AccumulateMinimums(IEvent<IBytes> element)
            {
                // Each event passes both its authors, so an author that appears in both metadata
                // blocks of one event already counts as repeated and gets a code.
                return WithOffsets(this.Offsets.AccumulateMinimums(element))
                    .WithAuthor(element.Metadata.Author)
                    .WithAuthor(element.OriginalMetadata.Author);
            }
        }

        /// <summary>
        /// Mirrors the byte markers so the reader can switch on a named value after casting the
        /// byte it read.
        /// </summary>
        private enum EventType : byte
        {
            ORIGINAL_EVENT = ORIGINAL_EVENT_TYPE,
            EDIT_EVENT = EDIT_EVENT_TYPE,
            METADATA_OFFSETS = METADATA_OFFSETS_TYPE,
            AUTHOR_ENCODING = AUTHOR_ENCODING_TYPE
        }
    }
}
