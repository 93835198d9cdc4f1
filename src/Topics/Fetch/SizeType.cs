namespace EvteNex.ClientInterface.Topics.Fetch
{
  /// <summary>
  /// The kinds of topic size information a fetch result carries. The kind is sent as one byte
  /// ahead of the size fields, and decides which of them follow.
  /// </summary>
  public enum SizeType : byte
  {
    /// <summary>
    /// No size information: no size fields follow.
    /// </summary>
    NO_SIZE_INFO = 0,

    /// <summary>
    /// The size of the topic's value follows.
    /// </summary>
    SIMPLE_SIZE_INFO = 1,

    /// <summary>
    /// The largest value size, the number of values and their total size follow.
    /// </summary>
    TIME_SERIES_SIZE_INFO = 2
  }
}
