namespace EvteNex.ClientInterface.FlowControl
{
    /// <summary>
    /// Maps a count and its maximum to a pressure.
    /// </summary>
    internal interface IPressureCalculator
    {
        /// <summary>
        /// Calculates the pressure.
        /// </summary>
        /// <param name="current">The current count.</param>
        /// <param name="maximum">The maximum count.</param>
        /// <returns>The pressure, from 0 (none) to 1 (full).</returns>
        double ToPressure(int current, int maximum);
    }
}
