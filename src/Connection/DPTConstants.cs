namespace EvteNex.ClientInterface.Connection
{
    /// <summary>
    /// DPT Constants class.
    /// </summary>
    internal static class DPTConstants
    {
        /// <summary>The message size prefix width.</summary>
        public static readonly byte MESSAGE_LENGTH_WIDTH = 4;
    }
}
