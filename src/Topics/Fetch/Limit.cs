using System;

namespace EvteNex.ClientInterface.Topics.Fetch
{
  /// <summary>
  /// This class models query limitations as befit the protocol contract.
  /// </summary>
  internal sealed class Limit
  {
    /// <summary>
    /// Gets the path of the topic from which to stop.
    /// </summary>
    public string Path { get; }

    /// <summary>
    /// Gets a value indicating that the path is also included, as opposed to
    /// a path to stop at.
    /// </summary>
    public bool IncludesPath { get; }

    /// <summary>
    /// Creates a new instance of limit with the given topic path and
    /// inclusivity hints.
    /// </summary>
    /// <param name="path">Path to which it points.</param>
    /// <param name="includesPath">Is it inclusive of the given path.</param>
    public Limit(
        string path,
        bool includesPath)
    {
      // The path is required. An open end of a range is represented by a null Limit, not by a null
      // path.
      Path = path ?? throw new ArgumentNullException(nameof(path));
      IncludesPath = includesPath;
    }

    public override bool Equals(object obj)
    {
      // Both fields take part, so the same path with different inclusivity gives two distinct
      // limits.
      return this == obj || (
          obj is Limit other
          && IncludesPath == other.IncludesPath
          && Path == other.Path);
    }

    public override int GetHashCode()
    {
      return HashCode.Combine(
          IncludesPath.GetHashCode(), Path.GetHashCode());
    }

    public override string ToString()
    {
      return string.Format(
          "Path={0}, IncludesPath={1}",
          Path,
          IncludesPath);
    }
  }
}
