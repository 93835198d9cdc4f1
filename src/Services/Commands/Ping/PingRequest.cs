namespace EvteNex.ClientInterface.Services.Commands.Ping
{
    /// <summary>
    ///     An empty request used for verifying connectivity.
    /// </summary>
    internal sealed class PingRequest
    {
        /// <summary>
        ///     Private constructor to prevent instantiation except in this class.
        /// </summary>
        private PingRequest()
        {
        }

        /// <summary>
        ///     Singleton instance.
        /// </summary>
        public static readonly PingRequest INSTANCE = new PingRequest();

        /// <inheritdoc />
        public override string ToString()
        {
            // Every instance is the same singleton, so a constant name is all that can describe
            // it.
            return "PingRequest";
        }
    }
}
