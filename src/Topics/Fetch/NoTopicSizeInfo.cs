/*
 * Size info standing for no data: it reports NO_SIZE_INFO with zero size, count and total, and any
 * two instances are equal and hash to 0.
 */
namespace EvteNex.ClientInterface.Topics.Fetch
{
  /// <summary>
  /// This class represents a topic's size information.
  /// </summary>
  internal class NoTopicSizeInfo : IFetchTopicSizeInfo
  {
    public SizeType InfoType => SizeType.NO_SIZE_INFO;

    public int ValueSize => 0;

    public int ValueCount => 0;

    public long ValueTotalSize => 0;

    public override bool Equals(object obj)
    {
      return obj is NoTopicSizeInfo;
    }

    public override int GetHashCode()
    {
      return 0;
    }

    public override string ToString()
    {
      return "NoTopicSizeInfo";
    }
  }
}
