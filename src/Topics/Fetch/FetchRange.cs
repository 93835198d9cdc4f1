using System;

namespace EvteNex.ClientInterface.Topics.Fetch
{
  /// <summary>
  /// This class represents the range of topics from which to pull from.
  /// </summary>
  internal sealed class FetchRange
  {
    /// <summary>
    /// Unbounded range which represents fetching everywhere.
    /// </summary>
    public static readonly Lazy<FetchRange> UNBOUNDED =
        new Lazy<FetchRange>(() => new FetchRange(null, null));

    /// <summary>
    /// Gets the starting point from whence to pull.
    /// </summary>
    public Limit From { get; }

    /// <summary>
    /// Gets the end point of the pull.
    /// </summary>
    public Limit To { get; }

    /// <summary>
    /// Creates a new range with the given limits.
    /// </summary>
    /// <param name="from">The starting limiting point.</param>
    /// <param name="to">The end limit point.</param>
    public FetchRange(Limit from, Limit to)
    {
      // Either end may be null, meaning the range is unbounded on that side.
      From = from;
      To = to;
    }

    public override bool Equals(object obj)
    {
      // A null limit equals only another null limit.
      return this == obj || (
          obj is FetchRange other
          && (From?.Equals(other.From) ?? Equals(other.From, null))
          && (To?.Equals(other.To) ?? Equals(other.To, null)));
    }

    public override int GetHashCode()
    {
      return HashCode.Combine(From?.GetHashCode() ?? 0, To?.GetHashCode() ?? 0);
    }

    public override string ToString()
    {
      // A null bound is shown as "start" or "end", for example "From={start}, To={end}".
      return "From={" + (From?.ToString() ?? "start") + "}, To={"
          + (To?.ToString() ?? "end") + "}";
    }
  }
}
