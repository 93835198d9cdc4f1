using System;

namespace EvteNex.ClientInterface.TimeSeries.Query
{
    /// <summary>
    /// DO NOT USE. Internal class that holds query parameters.
    /// </summary>
    internal sealed class RangeQueryRequest
    {
        /// <summary>
        /// A topic path that serves as proper source for specified query parameters.
        /// </summary>
        public string TopicPath { get; }

        /// <summary>
        /// Query parameters (selects, filter, etc.).
        /// </summary>
        public RangeQueryParameters Parameters { get; }

        /// <summary>
        /// Creates new instance of <see cref="RangeQueryRequest"/>.
        /// </summary>
        /// <param name="topicPath">A topic path that serves as proper source for specified query parameters.</param>
        /// <param name="parameters">Query parameters (selects, filter, etc.).</param>
        /// <exception cref="ArgumentNullException">If either <code>topicPath</code> or <code>parameters</code> are <code>null</code>.</exception>
        public RangeQueryRequest(string topicPath, RangeQueryParameters parameters) {
            // Topic path is only checked for null; an empty path is accepted.
            TopicPath = topicPath ?? throw new ArgumentNullException(nameof(topicPath));
            Parameters = parameters ?? throw new ArgumentNullException(nameof(parameters));
        }

        /// <inheritdoc />
        public override bool Equals(object obj) {
            if (ReferenceEquals(this, obj)) return true;

            return obj is RangeQueryRequest r &&
                TopicPath == r.TopicPath &&
                Parameters.Equals(r.Parameters);
        }

        /// <inheritdoc />
        public override int GetHashCode() {
            return HashCode.Combine(TopicPath.GetHashCode(), Parameters.GetHashCode());
        }

        /// <inheritdoc />
        public override string ToString() {
            // The query text is followed by the topic path in quotes. The path is not escaped, so
            // a path containing a quote yields ambiguous text.
            return $"{Parameters}.selectFrom(\"{TopicPath}\")";
        }
    }
}
