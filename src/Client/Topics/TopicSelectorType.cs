using System;
using EvteNex.DiffusionCore;

namespace EvteNex.ClientInterface.Client.Topics
{
    /// <summary>
    /// The types of topic selector, each with its byte code and expression prefix.
    /// </summary>
    [Obsolete("Topic selectors are now deprecated and will be removed in a future release. Use string expressions instead.", false)]
    public class TopicSelectorType : ByteCodeEnum<TopicSelectorType>
    {
        /// <summary>
        /// The prefix character identifying this selector type in an expression.
        /// </summary>
        public char ExpressionPrefix { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="type">The internal enum value.</param>
        /// <param name="code">The byte code.</param>
        /// <param name="expressionPrefix">The expression prefix.</param>
        private TopicSelectorType(TopicSelectorTypeEnum type, int code, char expressionPrefix)
        {
            // The internal enum ordinal differs from the byte code, for example PATH has ordinal 0
            // but code 2.
            INTERNAL_ENUM = type;
            // The code argument is truncated to a byte, so values above 255 would wrap.
            Code = (byte) code;
            ExpressionPrefix = expressionPrefix;
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields that Equals compares, so equal instances always hash
            // alike.
            return HashCode.Combine(Code.GetHashCode(), ExpressionPrefix.GetHashCode());
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            var other = obj as TopicSelectorType;
            // Equality rests on the code and prefix only, not on the internal enum value.
            return other != null && Code == other.Code && ExpressionPrefix == other.ExpressionPrefix;
        }

        /// <summary>
        /// A selector for a single topic path.
        /// </summary>
        public static readonly TopicSelectorType PATH = new TopicSelectorType(TopicSelectorTypeEnum.PATH, 2, '>');

        /// <summary>
        /// A selector matching each part of a split path.
        /// </summary>
        public static readonly TopicSelectorType SPLIT_PATH_PATTERN = new TopicSelectorType(TopicSelectorTypeEnum.SPLIT_PATH_PATTERN, 3, '?');

        /// <summary>
        /// A selector matching the full path.
        /// </summary>
        public static readonly TopicSelectorType FULL_PATH_PATTERN = new TopicSelectorType(TopicSelectorTypeEnum.FULL_PATH_PATTERN, 4, '*');

        /// <summary>
        /// A set of selectors.
        /// </summary>
        public static readonly TopicSelectorType SELECTOR_SET = new TopicSelectorType(TopicSelectorTypeEnum.SELECTOR_SET, 5, '#');

        /// <summary>
        /// The internal enum values.
        /// </summary>
        private enum TopicSelectorTypeEnum
        {
            PATH = 0,
            SPLIT_PATH_PATTERN = 1,
            FULL_PATH_PATTERN = 2,
            SELECTOR_SET = 3
        }
    }
}
