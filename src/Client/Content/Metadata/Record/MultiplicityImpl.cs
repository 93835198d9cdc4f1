using System;
using System.Text;
using System.Text.RegularExpressions;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    /// <summary>
    /// This implements the <c>IMNodeMultiplicity</c> interface.
    /// </summary>
    ///
    /// <seealso cref="IMNodeMultiplicity"/>
    ///
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.")]
    internal class MultiplicityImpl : Multiplicity
    {
        /// <summary>
        /// This is an instance of multiplicity - a simple instance equal to
        /// 1.
        /// </summary>
        public static IMNodeMultiplicity SINGLE_MULTIPLICITY = new MultiplicityImpl(1);

        /// <summary>
        /// IsMatch is unanchored, so text such as "x3" passes and only the first digit run is
        /// taken.
        /// </summary>
        public static Regex PARSE_PATTERN = new Regex("(\\d+)(\\.\\.(\\d+|\\*))?");

        public override int Minimum { get; set; }
        public override int Maximum { get; set; }

        /// <summary>
        /// Returns whether the node has a maximum number of instances in
        /// its group.
        ///
        /// This is equivalent to <code>getMax()!=UNLIMITED</code>.
        ///
        /// </summary>
        public override bool HasMaximum => Maximum != UNLIMITED;

        /// <summary>
        /// Returns whether this set of instances repeats within
        /// its group.
        ///
        /// This is equivalent to <code>getMax()&gt;1</code>.
        ///
        /// </summary>
        public override bool IsRepeating => Maximum == UNLIMITED || Maximum > 1;

        /// <summary>
        /// Returns whether this set of instances is single within
        /// its group.
        ///
        /// This is equivalent to <code>getMax()==1</code>.
        /// </summary>
        public override bool IsSingle => Maximum == 1;

        /// <summary>
        /// Returns whether this set of instances is single only, regardless
        /// of whether they are optional.
        ///
        /// This is equivalent to <code>getMin()==1 &amp;&amp; getMax()==1</code>.
        /// </summary>
        public override bool IsSingleRequired => Minimum == 1 && Maximum == 1;

        /// <summary>
        /// Returns whether this set of instances is a single optional element.
        ///
        /// This is equivalent to <code>getMin()==0 &amp;&amp; getMax()==1</code>.
        /// </summary>
        public override bool IsSingleOptional => Minimum == 0 && Maximum == 1;

        /// <summary>
        /// Returns whether this set of instances is of a fixed length.
        ///
        /// This is equivalent to the statement <code>getMin()==getMax()</code>.
        /// </summary>
        public override bool IsFixed => Minimum == Maximum;

        /// <summary>
        /// Returns whether the minimum and maximum are different.
        ///
        /// This is equivalent to <code>getMin()!=getMax()</code>.
        /// </summary>
        public override bool IsVariable => Minimum != Maximum;

        /// <summary>
        /// <para>
        /// Constructor for an instance with a known number of occurrences.
        /// </para>
        /// </summary>
        ///
        /// <param name="occurrences">
        /// The multiplicity value, it must be greater than or equal to zero.
        /// </param>
        ///
        public MultiplicityImpl(int occurrences) : this(occurrences, occurrences)
        {
        }

        /// <summary>
        /// <para>
        /// Constructor for a multiplicity instance with a range.
        ///</para>
        /// </summary>
        ///
        /// <param name="min">
        /// The minimum value, it must be greater
        /// than or equal to zero.
        /// </param>
        /// <param name="max">
        /// The maximum value, it must be
        /// <c>UNLIMITED</c> or a non-zero positive number.
        /// </param>
        ///
        /// <seealso cref="Multiplicity.UNLIMITED"/>
        public MultiplicityImpl(int min, int max)
        {
            // A negative minimum is rejected; the message wrongly speaks of the maximum.
            if (min < 0)
            {
                throw new ArgumentException("Multiplicity maximum is less than 1.");
            }

            if (max != UNLIMITED && max < 1)
            {
                throw new ArgumentException("Multiplicity maximum is less than 1.");
            }

            // An UNLIMITED maximum skips the ordering check, so any non-negative minimum is
            // accepted with it.
            if (max != UNLIMITED && min > max)
            {
                throw new ArgumentException("Multiplicity minimum is greater than the maximum.");
            }

            Minimum = min;
            Maximum = max;
        }

        /// <summary>
        /// <para>
        /// Parses an instance from a string representation.
        /// </para>
        /// </summary>
        /// <param name="value">The string representation.</param>
        ///
        /// <returns>The multiplicity instance.</returns>
        public static Multiplicity Parse(string value)
        {

            // Null or empty text is the implied single required multiplicity, which writers leave out.
            if (string.IsNullOrEmpty(value))
            {
                return SINGLE;
            }

            if (!PARSE_PATTERN.IsMatch(value))
            {
                throw new ArgumentException(String.Format("Cannot parse multiplicity '{0}'.", value));
            }

            Match match = PARSE_PATTERN.Match(value);

            // Group 3 is empty when no ".." part was matched, so "3" becomes exactly 3..3.
            string min = match.Groups[1].ToString();
            string max = match.Groups[3].ToString();

            if (!string.IsNullOrEmpty(max))
            {
                return new MultiplicityImpl(ParseInt(min), ParseInt(max));
            }
            else
            {
                // With no range the minimum group is always digits, so "*" handling is not needed
                // here.
                return new MultiplicityImpl(Convert.ToInt32(min, 10));
            }
        }

        /// <summary>
        /// <para>
        /// Converts a string representation into an integer.
        /// </para>
        /// </summary>
        /// <param name="str">The string representation.</param>
        ///
        /// <returns>The integer value.</returns>
        private static int ParseInt(string str)
        {
            // "*" maps to UNLIMITED; digits that overflow an int throw from Convert.
            return "*".Equals(str) ? UNLIMITED : Convert.ToInt32(str, 10);
        }

        #region Overrides of Object

        public override bool Equals(object obj)
        {
            // Only MultiplicityImpl instances can compare equal; any other Multiplicity subtype
            // gives false.
            if (!(obj is MultiplicityImpl that))
            {
                return false;
            }
            return (that.Maximum == this.Maximum && that.Minimum == this.Minimum);
        }

        public override int GetHashCode()
        {
            return HashCode.Calculate(HashCode.INITIAL_HASH,
                Minimum, Maximum);
        }

        public override string ToString()
        {
            // A fixed count prints as one number, e.g. 2; a range prints as "0..*" or "1..5",
            // matching what Parse reads.
            StringBuilder sb = new StringBuilder(Convert.ToString(Minimum));

            if (Maximum == Minimum)
            {
                return sb.ToString();
            }

            sb.Append("..");

            sb.Append(Maximum == UNLIMITED
                      ? "*"
                      : Convert.ToString(Maximum));

            return sb.ToString();
        }
        #endregion Overrides of Object

    }
}
