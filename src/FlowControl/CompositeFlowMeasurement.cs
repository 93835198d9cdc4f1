using EvteNex.ClientInterface.Utils;
using System;
using System.Linq;

namespace EvteNex.ClientInterface.FlowControl
{
    /// <summary>
    /// A flow measurement that draws its measurement amongst others by choosing the highest pressure.
    /// </summary>
    internal sealed class CompositeFlowMeasurement : IFlowMeasurement
    {
        /// <summary>
        /// An array of the internal measurements in this composite.
        /// </summary>
        public IFlowMeasurement[] Measurements { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeFlowMeasurement"/> class.
        /// </summary>
        /// <param name="measurements">The measurements to evaluate.</param>
        public CompositeFlowMeasurement(params IFlowMeasurement[] measurements)
        {
            Measurements = measurements;
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        /// <returns>
        /// Chooses the highest pressure of all the schemes,
        /// or zero if there are no schemes.
        /// </returns>
        public double ToPressure(IPressureCalculator calculator)
        {
            // The extra zero makes an empty set give 0 and keeps the result from going below 0.
            return Measurements.Select(d => d.ToPressure(calculator)).Concat(new double[] { 0 }).Max();
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            if (obj == null)
            {
                return false;
            }

            if (GetType() != obj.GetType())
            {
                return false;
            }

            var other = (CompositeFlowMeasurement)obj;
            // Equality compares the measurements pairwise, in order.
            return Measurements.SequenceEqual(other.Measurements);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return HashCode.GetValueHashCode(Measurements);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        /// <returns><inheritdoc/></returns>
        public override string ToString()
        {
            return string.Format("highestOf({0})", StringUtils.ToElementString(Measurements.ToArray()));
        }

        /// <summary>
        /// Gets the initially reported capacity of the first Measurement
        /// </summary>
        ///
        /// <returns> capacity of the FlowMeasurement </returns>
        public int GetMaximum()
        {
            // Only the first measurement is consulted. An empty composite gives -1.
            if (Measurements.Length > 0)
            {
                return Measurements[0].GetMaximum();
            }
            else
            {
                return -1;
            }
        }
    }
}
