namespace EvteNex.ClientInterface.FlowControl
{
    /// <summary>
    /// Builds an <see cref="IFlowControl"/> from the measurements added to it.
    /// </summary>
    internal interface IFlowControlBuilder
    {
        /// <summary>
        /// Adds a measurement.
        /// </summary>
        /// <param name="measurement">The measurement.</param>
        /// <returns>A builder that also uses the measurement.</returns>
        IFlowControlBuilder With(IFlowMeasurement measurement);

        /// <summary>
        /// Builds the flow control.
        /// </summary>
        /// <returns>The flow control.</returns>
        IFlowControl Build();
    }
}
