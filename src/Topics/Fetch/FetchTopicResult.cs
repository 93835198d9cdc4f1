using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Data;
using System;

namespace EvteNex.ClientInterface.Topics.Fetch
{
  /// <summary>
  /// Result from fetching a topic.
  /// </summary>
  internal sealed class FetchTopicResult
  {
    /// <summary>
    /// Gets the path of the topic.
    /// </summary>
    public string Path { get; }

    /// <summary>
    /// Gets topic type.
    /// </summary>
    public TopicType Type { get; }

    /// <summary>
    /// Gets the topic value.
    /// </summary>
    public IInternalBytes Value { get; }

    /// <summary>
    /// Index of the properties of the topic result.
    /// </summary>
    public int PropertiesIndex { get; }

    /// <summary>
    /// Topic size information.
    /// </summary>
    public IFetchTopicSizeInfo SizeInfo { get; }

    /// <summary>
    /// Creates a new result.
    /// </summary>
    /// <param name="path">Path.</param>
    /// <param name="type">Topic type.</param>
    /// <param name="value">Topic value.</param>
    /// <param name="propertiesIndex">Index into the results list.</param>
    /// <param name="topicSizeInfo">Topic size info.</param>
    public FetchTopicResult(
        string path,
        TopicType type,
        IInternalBytes value,
        int propertiesIndex,
        IFetchTopicSizeInfo topicSizeInfo)
    {
      // Only the path is required. The value may be null when values were not requested, and the
      // size info is not checked here.
      Path = path ?? throw new ArgumentNullException(nameof(path));
      // The value is kept by reference, and no copy is made.
      Value = value;
      PropertiesIndex = propertiesIndex;
      Type = type;
      SizeInfo = topicSizeInfo;
    }

    /// <summary>
    /// Two null values count as equal. SizeInfo is not null-checked, so a result built with null
    /// size info throws here.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (this == obj)
      {
        return true;
      }

      if (obj is FetchTopicResult other)
      {
        /* We do not need to test for other being null, since the pattern
           match above fails for null. */
        return (Path == other.Path)
            && Type == other.Type
            && (Value?.Equals(other.Value) ?? Equals(other.Value, null))
            && PropertiesIndex == other.PropertiesIndex
            && SizeInfo.Equals(other.SizeInfo);
      }

      return false;
    }

    /// <summary>
    /// A null value contributes 0 to the hash, which matches Equals treating two null values as
    /// equal.
    /// </summary>
    public override int GetHashCode()
    {
      return HashCode.Combine(
          Path.GetHashCode(),
          Type.GetHashCode(),
          Value?.GetHashCode() ?? 0,
          PropertiesIndex.GetHashCode(),
          SizeInfo.GetHashCode()
          );
    }

    public override string ToString()
    {
      // Doubled braces produce literal braces around the value and the size info, for example
      // "Value={...}".
      return string.Format(
          "Path={0}, Type={1}, PropertiesIndex={2}, Value={{{3}}}, SizeInfo={{{4}}}",
          Path,
          Type,
          PropertiesIndex,
          Value,
          SizeInfo);
    }
  }
}
