namespace EvteNex.ClientInterface.Client.Features.Metrics
{
    /// <summary>
    /// A metric alert of the server.
    /// </summary>
    public interface IMetricAlert
    {
        /// <summary>
        /// Gets the name of the alert.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the specification of the alert.
        /// </summary>
        string Specification { get; }

        /// <summary>
        /// Gets the principal of the session that set the alert.
        /// </summary>
        string Principal { get; }
    }
}
