namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    using EvteNex.ClientInterface.Client.Security.Common;

    /// <summary>
    /// Serialiser for <see cref="ClientFilterUnsubscribeResult"/>.
    /// </summary>
    internal class ClientFilterUnsubscribeResultSerialiser : ClientFilterResultSerialiserBase<ClientFilterUnsubscribeResult>
    {
        /// <inheritdoc/>
        public ClientFilterUnsubscribeResultSerialiser(ErrorReportSerialiser errorReportSerialiser)
            : base(errorReportSerialiser)
        {
        }
    }
}
