using System;
using System.Text;

namespace EvteNex.ClientInterface.TimeSeries.Query
{
    /// <summary>
    /// DO NOT USE. Internal class that specifies range of events.
    /// </summary>
    internal sealed class Range
    {
        /// <summary>
        /// The point that defines range start.
        /// </summary>
        public Point Anchor { get; }

        /// <summary>
        /// The range end is defined as either offset point or absolute point. If range end is absolute its value may be either
        /// inclusive or exclusive, depending on usage context.
        /// </summary>
        public Point Span { get; }
        
        /// <summary>
        /// Constructs a new instance of <see cref="Range"/> with the specified properties.
        /// </summary>
        /// <param name="anchor">The range start point.</param>
        /// <param name="span">The range distance.</param>
        /// <exception cref="ArgumentNullException">If anchor is <code>null</code>.</exception>
        /// <exception cref="ArgumentNullException">If span is <code>null</code>.</exception>
        /// <exception cref="ArgumentException">If anchor is not absolute.</exception>
        public Range(Point anchor, Point span) {
            // An anchor must be absolute: point types with no anchor operator (NEXT_* and
            // PREVIOUS_*) can only appear as the span.
            if (anchor == null) throw new ArgumentNullException(nameof(anchor));
            if (!anchor.IsAbsolute) throw new ArgumentException("Anchor point is not absolute.", nameof(anchor));

            Anchor = anchor;
            // The span has no such rule, so any point type, absolute or relative, may end a range.
            Span = span ?? throw new ArgumentNullException(nameof(span));
        }

        /// <summary>
        /// Creates range that starts at first event with value.
        /// Use with <see cref="Range.ToStart()"/> or <see cref="Range.To(long)"/> to specify range end.
        /// </summary>
        /// <returns>A new <c>anchor</c> range element (range start).</returns>
        public Range FromStart() {
            // Every builder method returns a new Range and keeps the other end unchanged, so calls
            // chain, for example FromStart().To(10).
            return new Range(Point.AtStart(), Span);
        }

        /// <summary>
        /// Creates range that starts from value/edit at the specified <c>sequence</c>; if no value/edit is found for the <c>sequence</c>
        /// then server loads nearest following data.
        /// Use with <see cref="Range.ToStart()"/> or <see cref="Range.To(long)"/> to specify range end.
        /// </summary>
        /// <param name="sequence">A sequence number in the data range to load.</param>
        /// <returns>A new <c>anchor</c> range element (range start).</returns>
        public Range From(long sequence) {
            return new Range(Point.At(sequence), Span);
        }
        
        /// <summary>
        /// Creates range that starts with the value/edit at the specified time.
        /// Use with <see cref="Range.ToStart()"/> or <see cref="Range.To(DateTimeOffset)"/> to specify range end.
        /// </summary>
        /// <param name="dateTimeOffset">A timestamp in the data range to load.</param>
        /// <returns>A new <c>anchor</c> range element (range start).</returns>
        public Range From(DateTimeOffset dateTimeOffset) {
            return new Range(Point.At(dateTimeOffset), Span);
        }

        /// <summary>
        /// Creates range that starts from the last value/edit minus the <c>count</c>.
        /// Use with <see cref="Range.ToStart()"/> or <see cref="Range.To(long)"/> to specify range end.
        /// </summary>
        /// <param name="count">A count value.</param>
        /// <returns>A new <c>anchor</c> range element (range start).</returns>
        public Range FromLast(long count) {
            // This is an offset back from the newest event, so FromLast(0) anchors at the newest
            // event itself.
            return new Range(Point.Offset(count), Span);
        }

        /// <summary>
        /// Creates range that starts from the newest value/edit minus <see cref="TimeSpan"/>.
        /// Use with <see cref="Range.ToStart()"/> or <see cref="Range.To(long)"/> to specify range end.
        /// </summary>
        /// <param name="timeSpan">A time span value.</param>
        /// <returns>A new <c>anchor</c> range element (range start).</returns>
        public Range FromLast(TimeSpan timeSpan) {
            return new Range(Point.Offset(timeSpan), Span);
        }

        /// <summary>
        /// Creates range that starts from the newest value/edit minus time.
        /// Use with <see cref="Range.ToStart()"/> or <see cref="Range.To(long)"/> to specify range end.
        /// </summary>
        /// <param name="milliseconds">A milliseconds representing time span value.</param>
        /// <returns>A new <c>anchor</c> range element (range start).</returns>
        public Range FromLastMilliseconds(long milliseconds) {
            // The value is taken as whole milliseconds; negative values are rejected by Point.
            return new Range(Point.OffsetMilliseconds(milliseconds), Span);
        }

        /// <summary>
        /// Creates range that ends at oldest available value/edit.
        /// Use with <see cref="Range.FromStart()"/> or <see cref="Range.From(long)"/> to specify range start.
        /// </summary>
        /// <returns>A new <c>span</c> range element (range end).</returns>
        public Range ToStart() {
            // ToStart puts the end at the absolute start; this overload does not check that the
            // end falls after the anchor.
            return new Range(Anchor, Point.AtStart());
        }
        
        /// <summary>
        /// Creates range that ends at the specified <c>sequence</c>.
        /// Use with <see cref="Range.FromStart()"/> or <see cref="Range.From(long)"/> to specify range start.
        /// </summary>
        /// <param name="sequence">A sequence number in the data range to load.</param>
        /// <returns>A new <c>span</c> range element (range end).</returns>
        public Range To(long sequence) {
            return new Range(Anchor, Point.At(sequence));
        }

        /// <summary>
        /// Creates range that ends at the specified timestamp.
        /// Use with <see cref="Range.FromStart()"/> or <see cref="Range.From(long)"/> to specify range start.
        /// </summary>
        /// <param name="dateTimeOffset">A timestamp in the data range to load.</param>
        /// <returns>A new <c>span</c> range element (range end).</returns>
        public Range To(DateTimeOffset dateTimeOffset) {
            return new Range(Anchor, Point.At(dateTimeOffset));
        }

        /// <summary>
        /// Creates range that ends at the last value/edit minus the <c>count</c>.
        /// Use with <see cref="Range.FromStart()"/> or <see cref="Range.From(long)"/> to specify range start.
        /// </summary>
        /// <param name="count">A count value.</param>
        /// <returns>A new <c>span</c> range element (range end).</returns>
        public Range UntilLast(long count) {
            return new Range(Anchor, Point.Offset(count));
        }

        /// <summary>
        /// Creates range that ends at the newest value/edit minus <see cref="TimeSpan"/>.
        /// Use with <see cref="Range.FromStart()"/> or <see cref="Range.From(long)"/> to specify range start.
        /// </summary>
        /// <param name="timeSpan">A time span value.</param>
        /// <returns>A new <c>span</c> range element (range end).</returns>
        public Range UntilLast(TimeSpan timeSpan) {
            return new Range(Anchor, Point.Offset(timeSpan));
        }
        
        /// <summary>
        /// Creates range that ends at the newest value/edit minus time.
        /// Use with <see cref="Range.FromStart()"/> or <see cref="Range.From(long)"/> to specify range start.
        /// </summary>
        /// <param name="milliseconds">A milliseconds representing time span value.</param>
        /// <returns>A new <c>span</c> range element (range end).</returns>
        public Range UntilLastMilliseconds(long milliseconds) {
            return new Range(Anchor, Point.OffsetMilliseconds(milliseconds));
        }
        
        /// <summary>
        /// Creates range that extends to <c>count</c> value/edit entries next to first value/edit.
        /// Use with <see cref="Range.FromStart()"/> or <see cref="Range.From(long)"/> to specify range start.
        /// </summary>
        /// <param name="count">A count value.</param>
        /// <returns>A new <c>span</c> range element (range end).</returns>
        public Range Next(long count)
        {
            // Next and Previous points have no anchor operator, which is why they are only offered
            // here as the span end.
            return new Range(Anchor, Point.Next(count));
        }

        /// <summary>
        /// Creates range that extends to given time from oldest available value/edit.
        /// Use with <see cref="Range.FromStart()"/> or <see cref="Range.From(long)"/> to specify range start.
        /// </summary>
        /// <param name="timeSpan">A time span value.</param>
        /// <returns>A new <c>span</c> range element (range end).</returns>
        public Range Next(TimeSpan timeSpan)
        {
            return new Range(Anchor, Point.Next(timeSpan));
        }
        
        /// <summary>
        /// Creates range that extends to given time from oldest available value/edit.
        /// Use with <see cref="Range.FromStart()"/> or <see cref="Range.From(long)"/> to specify range start.
        /// </summary>
        /// <param name="milliseconds">A milliseconds representing time span value.</param>
        /// <returns>A new <c>span</c> range element (range end).</returns>
        public Range NextMilliseconds(long milliseconds)
        {
            return new Range(Anchor, Point.NextMilliseconds(milliseconds));
        }
        
        /// <summary>
        /// Creates range that extends to <c>count</c> entries value/edit entries prior to last value/edit.
        /// Use with <see cref="Range.FromStart()"/> or <see cref="Range.From(long)"/> to specify range start.
        /// </summary>
        /// <param name="count">A count value.</param>
        /// <returns>A new <c>span</c> range element (range end).</returns>
        public Range Previous(long count)
        {
            return new Range(Anchor, Point.Previous(count));
        }

        /// <summary>
        /// Extends range to given time prior to the last value/edit.
        /// Use with <see cref="Range.FromStart()"/> or <see cref="Range.From(long)"/> to specify range start.
        /// </summary>
        /// <param name="timeSpan">A time span value.</param>
        /// <returns>A new <c>span</c> range element (range end).</returns>
        public Range Previous(TimeSpan timeSpan)
        {
            return new Range(Anchor, Point.Previous(timeSpan));
        }
        
        /// <summary>
        /// Extends range to given time prior to the last value/edit.
        /// Use with <see cref="Range.FromStart()"/> or <see cref="Range.From(long)"/> to specify range start.
        /// </summary>
        /// <param name="milliseconds">A milliseconds representing time span value.</param>
        /// <returns>A new <c>span</c> range element (range end).</returns>
        public Range PreviousMilliseconds(long milliseconds)
        {
            return new Range(Anchor, Point.PreviousMilliseconds(milliseconds));
        }

        /// <inheritdoc />
        public override bool Equals(object obj) {
            if (ReferenceEquals(this, obj)) return true;

            // Equality compares point type and value, so From(5) with the same span equals another
            // range built the same way.
            return obj is Range r &&
                Anchor.Equals(r.Anchor) &&
                Span.Equals(r.Span);
        }

        /// <inheritdoc />
        public override int GetHashCode() {
            return HashCode.Combine(Anchor.GetHashCode(), Span.GetHashCode());
        }

        /// <inheritdoc />
        public override string ToString() {
            StringBuilder str = new StringBuilder(64);

            // Text is written only for ends that differ from DEFAULT_RANGE, so the default range
            // renders as an empty string.
            if (!Anchor.Equals(DEFAULT_RANGE.Anchor)) str.Append(Anchor.ToAnchorDescription());
            if (!Span.Equals(DEFAULT_RANGE.Span)) str.Append(Span.ToSpanDescription());

            return str.ToString();
        }

        /// <summary>
        /// Value range with start and end at default points.
        /// </summary>
        public static readonly Range DEFAULT_RANGE = new Range(Point.AtStart(), Point.Offset(0L));
    }
}
