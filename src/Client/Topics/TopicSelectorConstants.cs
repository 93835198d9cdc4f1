using System;
namespace EvteNex.ClientInterface.Client.Topics
{
    /// <summary>
    ///     Describes the constants used in the topic selector expression syntax.
    /// </summary>
    [Obsolete("Topic selectors are now deprecated and will be removed in a future release. Use string expressions instead.", false)]
    public static class TopicSelectorConstants
    {
        /// <summary>
        ///     The topic selector ID prefix.
        /// </summary>
        public const char ID_PREFIX = '!';

        /// <summary>
        ///     The topic selector path prefix.
        /// </summary>
        public const char PATH_PREFIX = '>';

        /// <summary>
        ///     The topic selector split path pattern prefix.
        /// </summary>
        public const char SPLIT_PATH_PATTERN_PREFIX = '?';

        /// <summary>
        ///     The topic selector full path pattern prefix.
        /// </summary>
        public const char FULL_PATH_PATTERN_PREFIX = '*';

        /// <summary>
        ///     The topic selector selector set prefix.
        /// </summary>
        public const char SELECTOR_SET_PREFIX = '#';
    }
}
