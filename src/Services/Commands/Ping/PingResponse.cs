namespace EvteNex.ClientInterface.Services.Commands.Ping
{
    /// <summary>
    ///     A simple response indicator to verify the server is contactable.
    /// </summary>
    internal sealed class PingResponse
    {
        /// <summary>
        ///     Private constructor to prevent instantiation except in this class.
        /// </summary>
        private PingResponse()
        {
        }

        /// <summary>
        ///     Singleton instance.
        /// </summary>
        public static readonly PingResponse INSTANCE = new PingResponse();

        /// <inheritdoc />
        public override string ToString()
        {
            // Constant text, since there is only ever the one singleton instance.
            return "PingResponse";
        }
    }
}
