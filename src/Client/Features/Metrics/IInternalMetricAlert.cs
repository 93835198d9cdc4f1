namespace EvteNex.ClientInterface.Client.Features.Metrics
{
    using Security.AuthenticatedPrincipal;

    /// <summary>
    /// A metric alert as it is sent: with the authenticated principal that set it.
    /// </summary>
    internal interface IInternalMetricAlert : IMetricAlert
    {
        /// <summary>
        /// Gets the authenticated principal of the session that set the alert.
        /// </summary>
        IAuthenticatedPrincipal AuthenticatedPrincipal { get; }
    }
}
