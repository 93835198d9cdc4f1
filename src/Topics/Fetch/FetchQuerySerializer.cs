/*
 * Encodes a FetchQuery as a fixed sequence of fields and decodes it back. The sequence is the
 * selector, the from and to limits of the range, the topic types as a 64-bit mask, then the flags
 * and integer settings. ReadUnchecked reads the fields in exactly the order Write emits them, so a
 * new field must go at the same position in both. Local functions handle the optional limits and
 * the packing of topic types into bits and back.
 */
using System.Collections.Generic;
using System.IO;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Topics.Fetch
{
    internal sealed class FetchQuerySerializer : AbstractSerializer<FetchQuery>

    {
        public override void Write(Stream output, FetchQuery value)
        {
            // A limit is a presence byte (0 for none) and, if present, its path and a byte that is
            // 1 only when the path itself is included.
            void WriteLimit(Limit limit)
            {
                if (limit == null)
                {
                    EncodedDataCodec.WriteByte(output, 0);
                }
                else
                {
                    EncodedDataCodec.WriteByte(output, 1);
                    EncodedDataCodec.WriteString(output, limit.Path);
                    EncodedDataCodec.WriteByte(output, limit.IncludesPath == true ? (byte)1 : (byte) 0);
                }
            }

            // Each topic type sets the bit at its numeric value: types with values 0 and 2 give
            // 0b101 = 5, and a duplicate sets the same bit again.
            long ToInt64(IReadOnlyCollection<TopicType> types)
            {
                long bits = 0;
                foreach (var type in types)
                {
                    long mask = 1L << (byte) type;
                    bits |= mask;
                }

                return bits;
            }

            EncodedDataCodec.WriteString(output, value.Selector);
            
            // Only the shared unbounded instance takes this path; it writes the same two bytes as
            // two absent limits, which the reader maps back to that instance.
            if (ReferenceEquals(value.Range, FetchRange.UNBOUNDED.Value))
            {
                // Special case for unbounded range.
                EncodedDataCodec.WriteByte(output, 0x00);
                EncodedDataCodec.WriteByte(output, 0x00);
            }
            else
            {
                WriteLimit(value.Range.From);
                WriteLimit(value.Range.To);
            }

            EncodedDataCodec.WriteInt64(output, ToInt64(value.TopicTypes));
            EncodedDataCodec.WriteByte(output, value.WithValues == true ? (byte) 0x01 : (byte) 0x00);
            EncodedDataCodec.WriteByte(output, value.WithProperties == true ? (byte) 0x01 : (byte) 0x00);
            EncodedDataCodec.WriteInt32(output, value.Limit);
            EncodedDataCodec.WriteInt32(output, value.MaximumResultSize);
            EncodedDataCodec.WriteInt32(output, value.DeepBranchDepth);
            EncodedDataCodec.WriteInt32(output, value.DeepBranchLimit);
            EncodedDataCodec.WriteByte(output, value.WithUnpublishedDelayedTopics == true ? (byte) 0x01 : (byte) 0x00);
            EncodedDataCodec.WriteByte(output, value.WithSizes == true ? (byte) 0x01 : (byte) 0x00);
        }

        protected override FetchQuery ReadUnchecked(Stream input)
        {
            Limit ReadLimit()
            {
                // A zero presence byte means no limit; any other value is followed by a path and
                // an includes-path byte.
                if (EncodedDataCodec.ReadByte(input) == 0x00)
                {
                    return null;
                }

                string path = EncodedDataCodec.ReadString(input);
                bool includesPath = EncodedDataCodec.ReadByte(input) == 0x01;
                return new Limit(path, includesPath);
            }

            // Clears the highest set bit each round until the mask is empty, so types come out
            // highest value first: a mask of 5 yields type 2, then type 0.
            IReadOnlyCollection<TopicType> FromInt64(long bits)
            {
                var result = new List<TopicType>();
                while (true)
                {
                    int numberOfLeadingZeros = NumberOfLeadingZeros(bits);
                    if (numberOfLeadingZeros == 64)
                    {
                        // All done.
                        return result.AsReadOnly();
                    }
                    else
                    {
                        // With n leading zeros the top set bit sits at 63 - n: bits = 5 has 61
                        // leading zeros, giving position 2, and the XOR clears that bit for the
                        // next round.
                        byte position = (byte) (63 - numberOfLeadingZeros);
                        long mask = 1L << position;
                        bits ^= mask;
                        result.Add((TopicType) position);
                    }
                }
            }

            // Counts leading zero bits by halving the search each step and returns 64 for zero.
            // Tracing val = 1: the high half is zero so n goes 33, 49, 57, 61, 63, and the final
            // top bit is 0, giving 63.
            int NumberOfLeadingZeros(long val)
            {
                if (val == 0)
                {
                    return 64;
                }
                
                // Hacker's Delight, Figure 5-6, slightly rewritten.
                int n = 1;
                // Searches one 32-bit half: the high half if it has any set bit, otherwise the low
                // half with 32 added to the count.
                uint upper = (uint) (val >> 32);
                if (upper == 0)
                {
                    n += 32;
                    upper = (uint) val;
                }

                if (upper >> 16 == 0)
                {
                    n += 16;
                    upper <<= 16;
                }

                if (upper >> 24 == 0)
                {
                    n += 8;
                    upper <<= 8;
                }

                if (upper >> 28 == 0)
                {
                    n += 4;
                    upper <<= 4;
                }

                if (upper >> 30 == 0)
                {
                    n += 2;
                    upper <<= 2;
                }

                // n started at 1 on the assumption that the top bit is zero; this takes that one
                // back when the top bit is set.
                n -= (int) (upper >> 31);
                return n;
            }

            string selector = EncodedDataCodec.ReadString(input);
            Limit from = ReadLimit();
            Limit to = ReadLimit();
            // Two absent limits become the shared unbounded instance, so a round trip restores the
            // reference that Write checks for.
            FetchRange range = from == null && to == null ? FetchRange.UNBOUNDED.Value : new FetchRange(from, to);
            IReadOnlyCollection<TopicType> topicTypes = FromInt64(EncodedDataCodec.ReadInt64(input));
            bool withValues = EncodedDataCodec.ReadByte(input) == 0x01;
            bool withProperties = EncodedDataCodec.ReadByte(input) == 0x01;
            int limit = EncodedDataCodec.ReadInt32(input);
            int maximumResultSize = EncodedDataCodec.ReadInt32(input);
            int deepBranchDepth = EncodedDataCodec.ReadInt32(input);
            int deepBranchLimit = EncodedDataCodec.ReadInt32(input);
            bool withUnpublishedDelayedTopics = EncodedDataCodec.ReadByte(input) == 0x01;
            bool withSizes = EncodedDataCodec.ReadByte(input) == 0x01;
            return new FetchQuery(selector, range, topicTypes, withValues, withProperties, limit, maximumResultSize,
                deepBranchDepth, deepBranchLimit, withUnpublishedDelayedTopics, withSizes);
        }
    }
}
