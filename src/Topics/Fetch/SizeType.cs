namespace EvteNex.ClientInterface.Topics.Fetch
{
  /// <summary>
  /// The kind of size information of a fetched topic. It is sent as one byte, its underlying
  /// value, and tells which size fields follow: none, the value size, or the value size, count
  /// and total size of a time series.
  /// </summary>
  public enum SizeType : byte
  {
    /// <summary>
    /// No size information; no field follows.
    /// </summary>
    NO_SIZE_INFO = 0,

    /// <summary>
    /// The size of a single value.
    /// </summary>
    SIMPLE_SIZE_INFO = 1,

    /// <summary>
    /// The largest value size, the value count and the total size of a time series topic.
    /// </summary>
    TIME_SERIES_SIZE_INFO = 2
  }
}
