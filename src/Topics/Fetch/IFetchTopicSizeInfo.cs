namespace EvteNex.ClientInterface.Topics.Fetch
{
  /// <summary>
  /// The size information of a fetched topic.
  /// </summary>
  public interface IFetchTopicSizeInfo
  {
    /// <summary>
    /// Gets the kind of size information, which also decides how it is written.
    /// </summary>
    SizeType InfoType { get; }

    /// <summary>
    /// Gets the size of the topic value, or the largest value size for a time series topic.
    /// </summary>
    int ValueSize { get; }

    /// <summary>
    /// Gets the number of values of the topic.
    /// </summary>
    int ValueCount { get; }

    /// <summary>
    /// Gets the total size of all the values of the topic.
    /// </summary>
    long ValueTotalSize { get; }
  }
}
