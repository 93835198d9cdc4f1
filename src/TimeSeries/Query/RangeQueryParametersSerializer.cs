using System;
using System.IO;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.TimeSeries.Query
{
    /// <summary>
    /// DO NOT USE. Internal serializer that handles <see cref="RangeQueryParameters"/> serialization.
    /// </summary>
    internal sealed class RangeQueryParametersSerializer : AbstractSerializer<RangeQueryParameters>
    {
        /// <inheritdoc />
        public override void Write(Stream output, RangeQueryParameters value) {
            // The write order is query type, view range, edit range, limit; ReadUnchecked must
            // read in exactly this order.
            EncodedDataCodec.WriteByte(output, (byte) value.QueryType);
            WriteRange(output, value.ViewRange);
            WriteRange(output, value.EditRange);
            EncodedDataCodec.WriteInt64(output, value.Limit);
        }

        /// <inheritdoc />
        protected override RangeQueryParameters ReadUnchecked(Stream input) {
            QueryType queryType;
            Range valueRange, editRange;
            long limit;

            try {
                // Parse errors for enum bytes are rethrown as InvalidDataException, so callers see
                // malformed input as a data error rather than an argument error.
                queryType = QueryTypeConverter.FromByte(EncodedDataCodec.ReadByte(input));
            } catch (ArgumentException e) {
                throw new InvalidDataException(e.Message, e);
            }
            
            valueRange = ReadRange(input);
            editRange = ReadRange(input);
            // The limit and the ranges are not wrapped, so a negative limit from the stream comes
            // out of the constructor as ArgumentOutOfRangeException, not InvalidDataException.
            limit = EncodedDataCodec.ReadInt64(input);
            
            return new RangeQueryParameters(queryType, valueRange, editRange, limit);
        }
        
        /// <summary>
        /// Writes the specified instance of <see cref="Range"/> to the specified output stream.
        /// </summary>
        /// <param name="output">The output stream to which to write.</param>
        /// <param name="range">The instance to be serialized.</param>
        private void WriteRange(Stream output, Range range) {
            WritePoint(output, range.Anchor);
            WritePoint(output, range.Span);
        }
        
        /// <summary>
        /// Writes the specified instance of <see cref="Point"/> to the specified output stream.
        /// </summary>
        /// <param name="output">The output stream to which to write.</param>
        /// <param name="point">The instance to be serialized.</param>
        private void WritePoint(Stream output, Point point) {
            // Each point is written as its value followed by its type byte; ReadPoint reads them
            // in the same order.
            EncodedDataCodec.WriteInt64(output, point.Value);
            EncodedDataCodec.WriteByte(output, (byte) point.Type);
        }
        
        /// <summary>
        /// Reads an instance of <see cref="Range"/> from the specified input stream.
        /// </summary>
        /// <param name="input">The input stream from which to read.</param>
        /// <returns>A deserialized instance of <see cref="Range"/>.</returns>
        private Range ReadRange(Stream input) {
            Point anchor = ReadPoint(input);
            // This check comes before the span is read and before Range's own check, so a relative
            // anchor is reported as InvalidDataException.
            if (!anchor.IsAbsolute) throw new InvalidDataException($"Relative anchor point: {anchor}.");
            
            Point span = ReadPoint(input);
            
            return new Range(anchor, span);
        }
        
        /// <summary>
        /// Reads an instance of <see cref="Point"/> from the specified input stream.
        /// </summary>
        /// <param name="input">The input stream from which to read.</param>
        /// <returns>A deserialized instance of <see cref="Point"/>.</returns>
        private Point ReadPoint(Stream input) {
            long value = EncodedDataCodec.ReadInt64(input);
            PointType type;

            try {
                type = PointTypeConverter.FromByte(EncodedDataCodec.ReadByte(input));
            } catch (ArgumentException e) {
                throw new InvalidDataException(e.Message, e);
            }
            
            try {
                // Value checks for the type, such as a negative count, also surface as
                // InvalidDataException.
                return new Point(value, type);
            } catch (ArgumentException e) {
                throw new InvalidDataException(e.Message, e);
            }
        }
    }
}
