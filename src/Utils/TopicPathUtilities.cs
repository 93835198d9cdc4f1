namespace EvteNex.ClientInterface.Utils
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// A collection of static utilities for working with the paths used to form a topic tree.
    /// </summary>
    internal static class TopicPathUtilities
    {
        /// <summary>
        /// The path segment used for separating paths in the topic tree.
        /// </summary>
        private const char PathSeparator = '/';

        /// <summary>
        /// Removes forward slashes at both the start and end of path if it exists.<br />
        /// e.g. AAA -> AAA and /AAA/ -> AAA.
        /// </summary>
        /// <param name="topicPath">The path to canonicalise.</param>
        /// <returns>The canonicalised path.</returns>
        /// <exception cref="ArgumentNullException">If <paramref name="topicPath" /> is null.</exception>
        public static string CanonicalisePath(string topicPath)
        {
            if (topicPath == null) {
                throw new ArgumentNullException(nameof(topicPath));
            }

            var originalLength = topicPath.Length;
            // At most one slash is removed from each end, so "//a//" becomes "/a/". An empty path
            // stays empty.
            var from = originalLength > 0 && topicPath[0] == PathSeparator ? 1 : 0;
            // The length > 1 guard stops a lone "/" from being trimmed at both ends. Here from and
            // to are both 1, giving "". Without the guard, to would be 0 and Substring would
            // throw.
            var to = originalLength > 1 && topicPath[originalLength - 1] == PathSeparator
                ? originalLength - 1
                : originalLength;

            return topicPath.Substring(from, to - from);
        }

        /// <summary>
        /// Splits the specified <code>String</code> path into segments.
        /// <para>
        /// This function does not bound array lengths.  If there are a large
        /// number of segments in the path, the segments array could be very large.
        /// </para>
        /// </summary>
        /// <param name="topicPath">
        /// The path to split.
        /// </param>
        /// <returns>
        /// An array of <code>String</code> objects representing the topic path segments.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1057:StringUriOverloadsCallSystemUriOverloads",
            Justification="Intentionally using Split instead of Uri.SegmentSplit")]
        public static string[] SplitPath(string topicPath)
        {
            // Empty segments are kept, so "/a//b/" gives ["", "a", "", "b", ""] and "" gives [""].
            // Unlike CanonicalisePath, a null path fails here with NullReferenceException rather
            // than ArgumentNullException.
            return topicPath.Split(PathSeparator);
        }
    }
}
