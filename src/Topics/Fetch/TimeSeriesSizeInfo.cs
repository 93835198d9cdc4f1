using System;

namespace EvteNex.ClientInterface.Topics.Fetch
{
  /// <summary>
  /// This class represents a time series topic's size information.
  /// </summary>
  public class TimeSeriesSizeInfo : IFetchTopicSizeInfo
  {
    public SizeType InfoType => SizeType.TIME_SERIES_SIZE_INFO;

    public int ValueSize { get; }

    public int ValueCount { get; }

    /// <summary>
    /// Kept as a long because many values of int size can add up past int range. For example, 3
    /// values of 2,000,000,000 bytes total 6,000,000,000.
    /// </summary>
    public long ValueTotalSize { get; }
    /// <summary>
    /// Creates a new instance of time series topic size info.
    /// </summary>
    /// <param name="valueSize">The maximum value size for the topic.</param>
    /// <param name="valueCount">The number of values in the topic.</param>
    /// <param name="valueTotalSize">The total size of all the values in the topic.</param>
    public TimeSeriesSizeInfo(int valueSize, int valueCount, long valueTotalSize)
    {
      ValueSize = valueSize;
      ValueCount = valueCount;
      ValueTotalSize = valueTotalSize;
    }

    /// <summary>
    /// All three fields must match for two instances to be equal.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (this == obj)
      {
        return true;
      }

      if (obj is TimeSeriesSizeInfo other)
      {
        return ValueSize == other.ValueSize
            && ValueCount == other.ValueCount
            && ValueTotalSize == other.ValueTotalSize;
      }

      return false;
    }

    public override int GetHashCode()
    {
      return HashCode.Combine(
          ValueSize.GetHashCode(), ValueCount.GetHashCode(),
          ValueTotalSize.GetHashCode());
    }

    public override string ToString()
    {
      return "TimeSeriesSizeInfo [ValueSize=" + ValueSize + ", ValueCount=" + ValueCount + ", ValueTotalSize=" + ValueTotalSize + "]";
    }
  }
}
