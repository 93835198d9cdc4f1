namespace EvteNex.ClientInterface.Connection
{
  /// <summary>
  /// Constants pertaining to the DPT protocol.
  /// </summary>
  internal static class DPTConstants
  {
    /// <summary>
    /// The width, in bytes, used to store the message size.
    /// </summary>
    public static readonly byte MESSAGE_LENGTH_WIDTH = 4;
  }
}
