namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    using EvteNex.ClientInterface.Client.Security.Common;

    /// <summary>
    /// Serialiser for <see cref="ClientFilterSubscribeResult"/>.
    /// </summary>
    internal class ClientFilterSubscribeResultSerialiser : ClientFilterResultSerialiserBase<ClientFilterSubscribeResult>
    {
        /// <inheritdoc/>
        public ClientFilterSubscribeResultSerialiser(ErrorReportSerialiser errorReportSerialiser)
            : base(errorReportSerialiser)
        {
        }
    }
}
