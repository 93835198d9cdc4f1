namespace EvteNex.ClientInterface.FlowControl
{
    /// <summary>
    /// Slows the sender down when the measured pressure rises.
    /// </summary>
    internal interface IFlowControl
    {
        /// <summary>
        /// Applies flow control before a message is sent; this may block the calling thread.
        /// </summary>
        void Apply();

        /// <summary>
        /// Starts logging the pressure periodically.
        /// </summary>
        void BeginLogging();

        /// <summary>
        /// Stops logging the pressure.
        /// </summary>
        void EndLogging();
    }
}
