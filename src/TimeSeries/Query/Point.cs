using System;
using System.Text;

namespace EvteNex.ClientInterface.TimeSeries.Query
{
    /// <summary>
    /// DO NOT USE. Internal class that defines event range bounds.
    /// </summary>
    internal sealed class Point
    {
        /// <summary>
        /// Constructs absolute start point that corresponds to top-most event (inclusive).
        /// </summary>
        public static Point AtStart() {
            // One shared instance is returned. Point is immutable and compares by value, so
            // sharing it does not change equality.
            return START_POINT;
        }

        /// <summary>
        /// Constructs absolute sequence-based point with the given sequence.
        /// </summary>
        /// <param name="sequence">The sequence number.</param>
        public static Point At(long sequence) {
            if (sequence < 0L) throw new ArgumentOutOfRangeException(nameof(sequence), "Sequence must be greater or equal 0.");

            return new Point(sequence, PointType.ABSOLUTE_SEQUENCE);
        }
        
        /// <summary>
        /// Constructs absolute timestamp-based point with the given timestamp.
        /// </summary>
        /// <param name="dateTimeOffset">A date time offset.</param>
        public static Point At(DateTimeOffset dateTimeOffset) {
            // The timestamp is truncated to whole Unix milliseconds, so sub-millisecond precision
            // is lost and points that differ only below a millisecond compare equal.
            return new Point(dateTimeOffset.ToUnixTimeMilliseconds(), PointType.ABSOLUTE_TIME);
        }
        
        /// <summary>
        /// Constructs sequence-based relative point with the given offset. Offset is always applied to newest event.
        /// </summary>
        /// <param name="offset">The offset count.</param>
        public static Point Offset(long offset) {
            if (offset < 0L) throw new ArgumentOutOfRangeException(nameof(offset), "Offset must be greater or equal 0.");

            return new Point(offset, PointType.OFFSET_SEQUENCE);
        }

        /// <summary>
        /// Constructs time-based relative point with the given offset. Offset is applied to the timestamp of newest event.
        /// </summary>
        /// <param name="timeSpan">The <see cref="TimeSpan"/> representing offset.</param>
        public static Point Offset(TimeSpan timeSpan) {
            // The span is rounded to the nearest millisecond with halves away from zero, for
            // example 1.5 ms becomes 2 and 0.4 ms becomes 0. A negative span still fails the check
            // in OffsetMilliseconds.
            return OffsetMilliseconds((long) Math.Round(timeSpan.TotalMilliseconds, MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// Constructs time-based relative point with the given offset. Offset is applied to the timestamp of newest event.
        /// </summary>
        /// <param name="milliseconds">The <see cref="long"/> representing offset in milliseconds.</param>
        public static Point OffsetMilliseconds(long milliseconds) {
            if (milliseconds < 0L) throw new ArgumentOutOfRangeException(nameof(milliseconds), "Offset must be greater or equal 0.");

            // Every public factory except At(DateTimeOffset) and AtStart checks for a negative
            // value before reaching the constructor's own check, so the error names the caller's
            // parameter.
            return new Point(milliseconds, PointType.OFFSET_TIME);
        }

        /// <summary>
        /// Constructs count-based relative point with the given offset. Offset is applied forward to oldest-most event.
        /// </summary>
        /// <param name="count">The offset count.</param>
        public static Point Next(long count) {
            if (count < 0L) throw new ArgumentOutOfRangeException(nameof(count), "Count must be greater or equal 0.");

            return new Point(count, PointType.NEXT_COUNT);
        }

        /// <summary>
        /// Constructs time-based relative point with the given offset.
        /// Offset is applied to the timestamp of the first (oldest) event minus offset forward toward the last (newest) event.
        /// </summary>
        /// <param name="timeSpan">The <see cref="TimeSpan"/> representing offset.</param>
        public static Point Next(TimeSpan timeSpan) {
            return NextMilliseconds((long) Math.Round(timeSpan.TotalMilliseconds, MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// Constructs time-based relative point with the given offset.
        /// Offset is applied to the timestamp of the first (oldest) event minus offset forward toward the last (newest) event.
        /// </summary>
        /// <param name="milliseconds">The <see cref="long"/> representing offset in milliseconds.</param>
        public static Point NextMilliseconds(long milliseconds) {
            if (milliseconds < 0L) throw new ArgumentOutOfRangeException(nameof(milliseconds), "Count must be greater or equal 0.");

            return new Point(milliseconds, PointType.NEXT_TIME);
        }

        /// <summary>
        /// Constructs count-based relative point with the given offset. Offset is applied backward to newest-most event.
        /// </summary>
        /// <param name="count">The offset count.</param>
        public static Point Previous(long count) {
            if (count < 0L) throw new ArgumentOutOfRangeException(nameof(count), "Count must be greater or equal 0.");

            return new Point(count, PointType.PREVIOUS_COUNT);
        }

        /// <summary>
        /// Constructs time-based relative point with the given offset.
        /// Offset is applied to the timestamp of the last (newest) event minus offset backward toward first (oldest) event.
        /// </summary>
        /// <param name="timeSpan">The <see cref="TimeSpan"/> representing offset.</param>
        public static Point Previous(TimeSpan timeSpan) {
            return PreviousMilliseconds((long) Math.Round(timeSpan.TotalMilliseconds, MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// Constructs time-based relative point with the given offset.
        /// Offset is applied to the timestamp of the last (newest) event minus offset backward toward first (oldest) event.
        /// </summary>
        /// <param name="milliseconds">The <see cref="long"/> representing offset in milliseconds.</param>
        public static Point PreviousMilliseconds(long milliseconds) {
            if (milliseconds < 0L) throw new ArgumentOutOfRangeException(nameof(milliseconds), "Count must be greater or equal 0.");

            return new Point(milliseconds, PointType.PREVIOUS_TIME);
        }

        /// <summary>
        /// The static start point.
        /// </summary>
        private static readonly Point START_POINT = new Point(0L, PointType.ABSOLUTE_START);

        /// <summary>
        /// The point type.
        /// </summary>
        public PointType Type { get; }
        
        /// <summary>
        /// The range point value.
        /// </summary>
        public long Value { get; }

        /// <summary>
        /// <c>true</c> if point is absolute point.
        /// </summary>
        public bool IsAbsolute => PointTypeConverter.ToAnchorOperator(Type) != null;

        /// <summary>
        /// Constructs a new instance of <see cref="Point"/> with the specified properties.
        /// </summary>
        /// <param name="value">The point value.</param>
        /// <param name="type">The <see cref="PointType"/> value.</param>
        /// <exception cref="ArgumentException">If the value is invalid for the point type.</exception>
        public Point(long value, PointType type) {
            // This is the single check that every construction path runs, including
            // deserialization, so a Point never holds a value invalid for its type.
            if (!type.Validate(value)) throw new ArgumentException($"Invalid value {value} for point type {type}.", nameof(value));

            Value = value;
            Type = type;
        }

        /// <summary>
        /// Returns textual representation of this point object with the given operator.
        /// </summary>
        /// <param name="op">The <see cref="string"/> representation of operator.</param>
        /// <returns>A <see cref="string"/> representation.</returns>
        private string ToOperatorDescription(string op) {
            // The null-coalesce only protects the capacity calculation. A null operator is
            // appended as nothing, giving text such as ".(5)" for a relative point used as an
            // anchor.
            StringBuilder str = new StringBuilder((op ?? string.Empty).Length + 32);

            str.Append('.').Append(op).Append('(');
            // A start point prints no value, giving ".fromStart()" and ".toStart()".
            if (Type != PointType.ABSOLUTE_START) str.Append(Value).Append(PointTypeConverter.ToUnitSuffix(Type));
            str.Append(')');
            
            return str.ToString();
        }

        /// <summary>
        /// Returns textual representation of this point object as anchor point.
        /// </summary>
        /// <returns>A <see cref="string"/> representation.</returns>
        public string ToAnchorDescription() {
            return ToOperatorDescription(PointTypeConverter.ToAnchorOperator(Type));
        }

        /// <summary>
        /// Returns textual representation of this point object as span point.
        /// </summary>
        /// <returns>A <see cref="string"/> representation.</returns>
        public string ToSpanDescription() {
            return ToOperatorDescription(PointTypeConverter.ToSpanOperator(Type));
        }

        /// <inheritdoc />
        public override bool Equals(object obj) {
            if (ReferenceEquals(this, obj)) return true;

            return obj is Point p && Value == p.Value && Type == p.Type;
        }

        /// <inheritdoc />
        public override int GetHashCode() {
            return HashCode.Combine(Type.GetHashCode(), Value.GetHashCode());
        }

        /// <inheritdoc />
        public override string ToString() {
            return $"{Type} {Value}";
        }
    }
}
