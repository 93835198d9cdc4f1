/*
 * Writes and reads range query parameters in a fixed order: a query type byte, the view range, the
 * edit range, then a 64-bit limit. Each range is an anchor point followed by a span point, and
 * each point is a 64-bit value followed by a type byte. Reading mirrors that order and turns every
 * ArgumentException from the type converters or the Point constructor into InvalidDataException,
 * so callers see one exception type for malformed input.
 */
using System;
using System.IO;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.TimeSeries.Query
{
    /// <summary>
    /// A serialiser for range query parameters.
    /// </summary>
    internal sealed class RangeQueryParametersSerialiser
        : AbstractSerialiser<RangeQueryParameters>
    {
        /// <summary>
        /// Serialise <see cref="RangeQueryParameters"/> to a stream.
        /// </summary>
        /// <param name="output">The output stream.</param>
        /// <param name="value">The value to serialise.</param>
        public override void Write(Stream output, RangeQueryParameters value)
        {
            EncodedDataCodec.WriteByte(output, (byte)value.QueryType);
            WriteRange(output, value.ViewRange);
            WriteRange(output, value.EditRange);
            EncodedDataCodec.WriteInt64(output, value.Limit);
        }

        /// <inheritdoc />
        protected override RangeQueryParameters ReadUnchecked(Stream input)
        {
            QueryType queryType;
            try
            {
                queryType = QueryTypeConverter.FromByte(
                    EncodedDataCodec.ReadByte(input));
            }
            catch (ArgumentException ex)
            {
                throw new InvalidDataException(ex.Message, ex);
            }
            Range viewRange = ReadRange(input);
            Range editRange = ReadRange(input);
            long limit = EncodedDataCodec.ReadInt64(input);
            return new RangeQueryParameters(
                queryType, viewRange, editRange, limit);
        }

        /// <summary>
        /// The anchor is written before the span to match ReadRange, which validates the anchor
        /// before reading any further.
        /// </summary>
        void WriteRange(Stream output, Range range)
        {
            WritePoint(output, range.Anchor);
            WritePoint(output, range.Span);
        }

        void WritePoint(Stream output, Point point)
        {
            EncodedDataCodec.WriteInt64(output, point.Value);
            EncodedDataCodec.WriteByte(output, (byte)point.Type);
        }

        Range ReadRange(Stream input)
        {
            Point anchor = ReadPoint(input);
            // Read and check for relative because exception handling.
            if (!anchor.IsAbsolute)
            {
                throw new InvalidDataException(
                    $"Relative anchor point: {anchor}.");
            }
            Point span = ReadPoint(input);
            return new Range(anchor, span);
        }

        Point ReadPoint(Stream input)
        {
            long value = EncodedDataCodec.ReadInt64(input);
            PointType type;
            try
            {
                type = PointTypeConverter.FromByte(
                    EncodedDataCodec.ReadByte(input));
            }
            catch (ArgumentException ex)
            {
                throw new InvalidDataException(ex.Message, ex);
            }
            // The Point constructor may reject a given value and type combination; its
            // ArgumentException is rewrapped with the same message and kept as the inner
            // exception.
            try
            {
                return new Point(value, type);
            }
            catch (ArgumentException ex)
            {
                // Relative anchor points are already checked.
                throw new InvalidDataException(ex.Message, ex);
            }
        }
    }
}
