// Stand-in for the PCRE regex class (namespace PCRE, PcreRegex) that src/TopicSelectors uses.
// That package is not served by NuGet here, so this replacement holds only the members src/ calls
// and hands each on to System.Text.RegularExpressions.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PCRE
{
    /// <summary>
    /// A compiled regular expression (stand-in: see the top of this file).
    /// </summary>
    internal sealed class PcreRegex
    {
        private readonly Regex regex;

        /// <summary>
        /// Compiles the pattern; an invalid pattern throws an <see cref="System.ArgumentException"/>.
        /// </summary>
        public PcreRegex(string pattern)
        {
            regex = new Regex(pattern, RegexOptions.CultureInvariant);
        }

        /// <summary>
        /// Every match of the pattern in the subject.
        /// </summary>
        public IEnumerable<Match> Matches(string subject) => regex.Matches(subject).Cast<Match>();

        /// <summary>
        /// Whether the pattern matches the subject.
        /// </summary>
        public static bool IsMatch(string subject, string pattern) => Regex.IsMatch(subject, pattern, RegexOptions.CultureInvariant);
    }
}
