using System;

namespace EvteNex.ClientInterface.FlowControl
{
    /// <summary>
    /// An implementation of back-off using a quadratic function.
    /// </summary>
    ///
    /// <remarks>
    /// This calculates a pressure in two steps:
    /// <ol>
    /// <li>First, it calculates the simple ratio of <code>current / maximum</code>.
    ///     The maximum must be at least one.
    ///     This is the <code>x</code> in the function below.
    /// </li>
    /// <li>Second, it applies the following function:
    /// <code>
    ///       if x &lt; low,    y = 0
    ///       if x &gt;= high,  y = 1
    ///       otherwise,      y = sqr( (x - low) / (high - low) )
    /// </code>
    /// where <code>low</code> and <code>high</code> are the specified lo and hi values.
    /// </li>
    /// </ol>
    /// </remarks>
    internal sealed class QuadraticBackOffCalculator : IPressureCalculator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QuadraticBackOffCalculator"/> class.
        /// </summary>
        public QuadraticBackOffCalculator()
            : this(0.5, 1.0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuadraticBackOffCalculator"/> class.
        /// </summary>
        /// <param name="lo">The lower bound.</param>
        /// <param name="hi">The upper bound.</param>
        public QuadraticBackOffCalculator(double lo, double hi)
        {
            // Both bounds must lie in [0, 1] and satisfy lo <= hi. An equal pair turns the curve
            // into a step at that ratio.
            if (lo < 0 || lo > 1)
            {
                throw new ArgumentException("Bad lo=" + lo);
            }

            if (hi < 0 || hi > 1)
            {
                throw new ArgumentException("Bad hi=" + hi);
            }

            if (lo > hi)
            {
                throw new ArgumentException("lo > hi");
            }

            low = lo;
            high = hi;
        }

        /// <inheritdoc/>
        public double ToPressure(int current, int maximum)
        {
            if (maximum < 1)
            {
                throw new ArgumentException("bad maximum=" + maximum);
            }

            // With the defaults of 0.5 and 1.0, a count of 75 out of 100 gives x = 0.75, then y =
            // (0.25 / 0.5)² = 0.25.
            var xd = (double)current / maximum;
            if (xd < low)
            {
                return 0;
            }
            else if (xd >= high)
            {
                return 1;
            }
            else
            {
                var yd = (xd - low) / (high - low);
                return yd * yd;
            }
        }

        private readonly double low;
        private readonly double high;

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.Format("quadratic back off [{0:0.00}, {1:0.00}]", low, high);
        }
    }
}
