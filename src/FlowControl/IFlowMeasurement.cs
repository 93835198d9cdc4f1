namespace EvteNex.ClientInterface.FlowControl
{
    /// <summary>
    /// Measures the load on something that holds a bounded number of items.
    /// </summary>
    internal interface IFlowMeasurement
    {
        /// <summary>
        /// Converts the current measurement to a pressure.
        /// </summary>
        /// <param name="calculator">The calculator that maps the measurement to a pressure.</param>
        /// <returns>The pressure, from 0 (none) to 1 (full).</returns>
        double ToPressure(IPressureCalculator calculator);

        /// <summary>
        /// Gets the maximum number of items measured.
        /// </summary>
        /// <returns>The maximum.</returns>
        int GetMaximum();
    }
}
