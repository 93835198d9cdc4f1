namespace EvteNex.ClientInterface.Topics.Fetch
{
  /// <summary>
  /// This class represents a topic's size information.
  /// </summary>
  public class SimpleTopicSizeInfo : IFetchTopicSizeInfo
  {
    public SizeType InfoType => SizeType.SIMPLE_SIZE_INFO;

    private readonly int size;
    public int ValueSize => size;

    /// <summary>
    /// A simple topic holds one value, so the count is 1 and the total equals that one size. For
    /// example, size 40 gives a count of 1 and a total of 40.
    /// </summary>
    public int ValueCount => 1;

    public long ValueTotalSize => size;

    /// <summary>
    /// Creates a new instance of simple topic size info.
    /// </summary>
    /// <param name="size">The maximum topic value size.</param>
    public SimpleTopicSizeInfo(int size)
    {
      this.size = size;
    }

    /// <summary>
    /// Compares only the size, so two instances with equal sizes are interchangeable.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (this == obj)
      {
        return true;
      }

      if (obj is SimpleTopicSizeInfo other)
      {
        return size == other.size;
      }

      return false;
    }

    public override int GetHashCode()
    {
      return size.GetHashCode();
    }

    public override string ToString()
    {
      return "SimpleTopicSizeInfo [size=" + size + "]";
    }
  }
}
