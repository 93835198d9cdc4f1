/*
 * Breaks a selector's remainder into the parts the selector classes use. Base is the canonical
 * path or pattern. Prefix is the literal leading path that needs no regex. The suffix index marks
 * where the pattern part starts. The qualifier comes from trailing slashes. Create fills these
 * once. UsePathSelector then decides whether the selector can be matched as a plain path. The
 * nested SelectorRegexParser tells literal characters from regex metacharacters while the prefix
 * is extracted.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Utils;
using PCRE;

namespace EvteNex.ClientInterface.TopicSelectors;

/// <summary>
///     <para>INTERNAL: Will be removed in a future release.</para>
/// </summary>
[Obsolete("INTERNAL: Will be removed in a future release.", error: false)]
internal class SelectorComponents {
    
    public const Char PATH_SEPARATOR = '/';
    
    /// <summary>
    /// The position in Base of the separator before the pattern part. Zero makes Suffix return the
    /// whole of Base.
    /// </summary>
    private readonly Int32 suffixIndex;

    public TopicSelectorType Type { get; private set; }

    public String Base { get; private set; }

    public String Prefix { get; private set; }

    public String Suffix {
        get {
            return suffixIndex != 0 ? Base.Substring(suffixIndex + 1) : Base;
        }
    }

    public String Remainder { get; private set; }

    public DescendantQualifier Qualifier { get; private set; }

    public Boolean UsePathSelector {
        get {
            if (Type == TopicSelectorType.PATH) {
                return true;
            }
            // A literal base selects by path when it equals its prefix. An escaped base selects by
            // path when the pattern matches its own unescaped prefix. Example: base "a/b\.c" has
            // prefix "a/b.c", which the pattern matches, so it becomes a path selector.
            return Type != TopicSelectorType.SELECTOR_SET && Prefix.Length != 0 && Base.IndexOf('\\') == -1 
                ? Prefix.Equals(Base) 
                : Type != TopicSelectorType.SELECTOR_SET && Prefix.Length != 0 && PcreRegex.IsMatch(Prefix, Base);
        }
    }

    private SelectorComponents(
        TopicSelectorType type,
        String baseText,
        String prefix,
        Int32 suffixIndex,
        String remainder,
        DescendantQualifier qualifier) {
        Type = type;
        Base = baseText;
        Prefix = prefix;
        this.suffixIndex = suffixIndex;
        Remainder = remainder;
        Qualifier = qualifier;
    }

    public static SelectorComponents Create(TopicSelectorType type, String remainder) {
        DescendantQualifier qualifier;
        String prefix;
        String baseText;
        Int32 suffixIndex;
        if (type == TopicSelectorType.PATH) {
            // For a PATH, the canonical path is the prefix. The raw remainder stays as Base, and
            // suffixIndex points past its end.
            prefix = TopicPathUtilities.CanonicalisePath(remainder);
            if (prefix.Length == 0) {
                throw new ArgumentException(string.Format("Topic path must have at least one part: '{0}'.", 
                    (Object)remainder));
            }
            if (prefix.Contains("//")) {
                throw new ArgumentException(string.Format("Topic path contains empty part: '{0}'.", 
                    (Object)remainder));
            }
            qualifier = DescendantQualifier.MATCH;
            baseText = remainder;
            suffixIndex = remainder.Length;
        }
        else {
            // "//" is checked before "/" because any string ending in "//" also ends in "/".
            // Example: "a/b//" gives MATCH_AND_DESCENDANTS with base "a/b", and "a/b/" gives
            // DESCENDANTS_OF_MATCH.
            if (remainder.EndsWith("//")) {
                qualifier = DescendantQualifier.MATCH_AND_DESCENDANTS;
                baseText = TopicPathUtilities.CanonicalisePath(remainder.Substring(0, remainder.Length - 2));
            }
            else if (remainder.EndsWith("/")) {
                qualifier = DescendantQualifier.DESCENDANTS_OF_MATCH;
                baseText = TopicPathUtilities.CanonicalisePath(remainder.Substring(0, remainder.Length - 1));
            }
            else {
                qualifier = DescendantQualifier.MATCH;
                baseText = TopicPathUtilities.CanonicalisePath(remainder);
            }
            Tuple<String, Int32> suffix = ExtractPathPrefixFromRegex(baseText);
            prefix = suffix.Item1;
            suffixIndex = suffix.Item2;
        }
        return new SelectorComponents(type, baseText, prefix, suffixIndex, remainder, qualifier);
    }

    /// <summary>
    /// Scans for the first metacharacter and keeps the text before the last separator in front of
    /// it. Example: "a/b/c.*" stops at '.', with the last separator at 3, giving ("a/b", 3). A
    /// string with no metacharacters returns whole, ignoring trailing separators. Scanning stops at
    /// the first backslash and passes to the escaped scanner.
    /// </summary>
    private static Tuple<String, Int32> ExtractPathPrefixFromRegex(String remainder) {
        var prefixEnd = remainder.Length;
        var lastSeparator = 0;
        for (var index = 0; index < remainder.Length; ++index) {
            var ch = remainder[index];
            if (ch == '\\') {
                return ExtractPathPrefixFromEscapedRegex(remainder, lastSeparator);
            }
            if (SelectorRegexParser.IsRegexMetaCharacter(ch)) {
                return new Tuple<String, Int32>(remainder.Substring(0, lastSeparator), lastSeparator);
            }
            if (ch == '/') {
                // Within a run of separators, prefixEnd keeps the first one. Any later normal
                // character resets it to the full length, so only trailing separators are cut.
                prefixEnd = Math.Min(prefixEnd, index);
                lastSeparator = index;
            }
            else {
                prefixEnd = remainder.Length;
            }
        }
        return new Tuple<String, Int32>(remainder.Substring(0, prefixEnd), prefixEnd);
    }

    /// <summary>
    /// Rebuilds the unescaped text from start onward. Escaped non-letters and \Q...\E sections
    /// count as literal characters. It stops at an escaped letter, such as a character class, or at
    /// an unescaped metacharacter. It then returns only the text before the last separator seen.
    /// prefixLength is measured in the rebuilt text, while lastSeparator indexes the original
    /// string.
    /// </summary>
    private static Tuple<String, Int32> ExtractPathPrefixFromEscapedRegex(String remainder, Int32 start) {
        var stringBuilder = new StringBuilder(remainder.Length);
        stringBuilder.Append(remainder, 0, start);
        var parser = SelectorRegexParser.NORMAL;
        var lastSeparator = start;
        var prefixLength = start;
        for (var index = start; index < remainder.Length; ++index) {
            var ch = remainder[index];
            // A backslash in the final position has no next character. It falls through to the
            // else branch, where the NORMAL parser rejects it as a metacharacter.
            if (ch == '\\' && index < remainder.Length - 1) {
                var next = remainder[index + 1];
                if (parser == SelectorRegexParser.NORMAL) {
                    ++index;
                    if (next == 'Q') {
                        parser = SelectorRegexParser.QUOTED;
                    }
                    else {
                        if (IsAsciiAlpha(next)) {
                            return new Tuple<String, Int32>(stringBuilder.ToString().Substring(0, prefixLength), lastSeparator);
                        }
                        stringBuilder.Append(next);
                    }
                }
                else if (parser == SelectorRegexParser.QUOTED) {
                    if (next == 'E') {
                        ++index;
                        parser = SelectorRegexParser.NORMAL;
                    }
                    else {
                        // Inside \Q, a backslash not followed by E is kept as is. The following
                        // character is handled on the next pass.
                        stringBuilder.Append(ch);
                    }
                }
                else {
                    throw new InvalidOperationException(string.Format("Parser should be quoted but is {0}",
                        (Object)parser));
                }
            }
            else {
                if (ch == '/') {
                    lastSeparator = index;
                    // The length is taken before the separator is appended, so a cut prefix never
                    // ends in '/'.
                    prefixLength = stringBuilder.Length;
                }
                else if (!parser.IsValid(ch)) {
                    return new Tuple<String, Int32>(stringBuilder.ToString().Substring(0, prefixLength), lastSeparator);
                }
                stringBuilder.Append(ch);
            }
        }
        // With no stopping point found, the whole unescaped text is the prefix.
        return new Tuple<String, Int32>(stringBuilder.ToString(), lastSeparator);
    }

    private static Boolean IsAsciiAlpha(Char next) {
        return next >= 'a' && next <= 'z' || next >= 'A' && next <= 'Z';
    }

    /// <summary>
    ///     <para>INTERNAL: Will be removed in a future release.</para>
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.", error: false)]
    private class SelectorRegexParser {
        private readonly Func<Char, Boolean> theExpression;

        /// <summary>
        /// Characters that stop a literal prefix in normal mode. The backslash is included so that
        /// the NORMAL parser treats it as non-literal.
        /// </summary>
        private static readonly List<Char> META_CHARS = new List<Char>() {
            '*',
            '.',
            '+',
            '?',
            '^',
            '$',
            '{',
            '}',
            '(',
            ')',
            '[',
            ']',
            '\\',
            '|'
        };

        public static readonly SelectorRegexParser NORMAL = new SelectorRegexParser((Func<Char, Boolean>)(s => !SelectorRegexParser.META_CHARS.Contains(s)));

        /// <summary>
        /// Inside \Q...\E every character counts as literal.
        /// </summary>
        public static readonly SelectorRegexParser QUOTED = new SelectorRegexParser((Func<Char, Boolean>)(s => true));

        public static Boolean IsRegexMetaCharacter(Char c) {
            return SelectorRegexParser.META_CHARS.Contains(c);
        }

        public static Boolean ContainsRegexMetaCharacters(String s) {
            for (var index = 0; index < s.Length; ++index) {
                if (SelectorRegexParser.IsRegexMetaCharacter(s[index])) {
                    return true;
                }
            }
            return false;
        }

        private SelectorRegexParser(Func<Char, Boolean> expression) {
            theExpression = expression;
        }

        public Boolean IsValid(Char character) {
            return theExpression(character);
        }
    }
}
