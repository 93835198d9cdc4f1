using EvteNex.ClientInterface.Client.Topics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvteNex.ClientInterface.Topics.Fetch
{
  /// <summary>
  /// This class represents a fetch query.
  /// </summary>
  internal sealed class FetchQuery
  {
    /// <summary>
    /// Gets the topic selector used to filter topics. Only those topics
    /// matching the selector are included in the results.
    /// </summary>
    public string Selector { get; }

    /// <summary>
    /// Gets the range from which to pull.
    /// </summary>
    public FetchRange Range { get; }

    /// <summary>
    /// Gets the restriction on kinds of topics to include in the results.
    /// </summary>
    public IReadOnlyCollection<TopicType> TopicTypes { get; }

    /// <summary>
    /// Gets a value indicating whether to include the topic values for
    /// included topics.
    /// </summary>
    public bool WithValues { get; }

    /// <summary>
    /// Gets a value indicating whether to include the topic properties for
    /// included topics.
    /// </summary>
    public bool WithProperties { get; }

    /// <summary>
    /// Gets the maximum number of topics to include in the result.
    /// </summary>
    /// <remarks>
    /// The limit applies to the number of topics that match the selector who
    /// pass along the constraint provided by the range value. It does not
    /// account for additional parent topics.
    /// </remarks>
    public int Limit { get; }

    /// <summary>
    /// Gets a value indicating a soft limit on the amount of data to return in
    /// the result.
    /// </summary>
    public int MaximumResultSize { get; }

    /// <summary>
    /// Gets a value indicating the maximum number of branch points to traverse
    /// from the given branch.
    /// </summary>
    public int DeepBranchDepth { get; }

    /// <summary>
    /// Gets a value indicating the number of subtopics to return from the
    /// deepest branch point.
    /// </summary>
    public int DeepBranchLimit { get; }

    /// <summary>
    /// Gets a value indicating that delayed topics that have no published
    /// values should be returned in the result.
    /// </summary>
    public bool WithUnpublishedDelayedTopics { get; }

    /// <summary>
    /// Gets a value indicating whether the results should include the topic
    /// size information of topics returned.
    /// </summary>
    public bool WithSizes { get; }

    /// <summary>
    /// Creates a new fetch request.
    /// </summary>
    /// <param name="selector">The topic selection selector.</param>
    /// <param name="range">The topic range.</param>
    /// <param name="topicTypes">The types of topics to include.</param>
    /// <param name="withValues">Wish to include topic values.</param>
    /// <param name="withProperties">Wish to include topic properties.</param>
    /// <param name="limit">The maximum number of topics to return.</param>
    /// <param name="maximumResultSize">The soft result size limit.</param>
    /// <param name="deepBranchDepth">The number of branch points to traverse.</param>
    /// <param name="deepBranchLimit">The number of subtopics at the last branch
    /// point.</param>
    /// <param name="withUnpublishedDelayedTopics">Include delayed topics with
    /// no values.</param>
    /// <param name="withSizes">Including topic size information in the
    /// results.</param>
    public FetchQuery(
        string selector,
        FetchRange range,
        IReadOnlyCollection<TopicType> topicTypes,
        bool withValues,
        bool withProperties,
        int limit,
        int maximumResultSize,
        int deepBranchDepth,
        int deepBranchLimit,
        bool withUnpublishedDelayedTopics,
        bool withSizes)
    {
      // The selector, range and topic types are required. Use FetchRange.UNBOUNDED.Value for no
      // range, not null.
      Selector = selector ?? throw new ArgumentNullException(nameof(selector));
      Range = range ?? throw new ArgumentNullException(nameof(range));
      // The collection is kept by reference, so later changes by the caller show in this query.
      TopicTypes = topicTypes ?? throw new ArgumentNullException(nameof(topicTypes));
      WithValues = withValues;
      WithProperties = withProperties;
      Limit = limit;
      MaximumResultSize = maximumResultSize;
      DeepBranchDepth = deepBranchDepth;
      DeepBranchLimit = deepBranchLimit;
      WithUnpublishedDelayedTopics = withUnpublishedDelayedTopics;
      WithSizes = withSizes;
    }

    public override bool Equals(object obj)
    {
      // Topic types compare in order, so the same types listed in a different order make the
      // queries unequal.
      return this == obj || (
          obj is FetchQuery other
          && WithValues == other.WithValues
          && WithProperties == other.WithProperties
          && Limit == other.Limit
          && MaximumResultSize == other.MaximumResultSize
          && DeepBranchDepth == other.DeepBranchDepth
          && DeepBranchLimit == other.DeepBranchLimit
          && WithUnpublishedDelayedTopics
              == other.WithUnpublishedDelayedTopics
          && Selector == other.Selector
          && Range.Equals(other.Range)
          && TopicTypes.SequenceEqual(other.TopicTypes)
          && WithSizes == other.WithSizes);
    }

    public override int GetHashCode()
    {
      // HashCode.GetValueHashCode is used for the topic types so that the hash follows their
      // contents. This is intended to be consistent with the ordered comparison in Equals.
      return HashCode.Combine(
          Selector.GetHashCode(),
          Range.GetHashCode(),
          HashCode.GetValueHashCode(TopicTypes),
          WithValues.GetHashCode(),
          WithProperties.GetHashCode(),
          Limit.GetHashCode(),
          MaximumResultSize.GetHashCode(),
          DeepBranchDepth.GetHashCode(),
          DeepBranchLimit.GetHashCode(),
          WithUnpublishedDelayedTopics.GetHashCode(),
          WithSizes.GetHashCode()
          );
    }

    public override string ToString()
    {
      // The initial capacity of 400 is only a sizing hint, and longer output still grows as
      // needed.
      return new StringBuilder(400)
          .Append("Selector=")
          .Append(Selector)
          .Append(", Range={")
          .Append(Range)
          .Append("}, TopicTypes=[")
          .Append(string.Join(" ", TopicTypes))
          .Append("], WithValues=")
          .Append(WithValues)
          .Append(", WithProperties=")
          .Append(WithProperties)
          .Append(", Limit=")
          .Append(Limit)
          .Append(", MaximumResultSize=")
          .Append(MaximumResultSize)
          .Append(", DeepBranchDepth=")
          .Append(DeepBranchDepth)
          .Append(", DeepBranchLimit=")
          .Append(DeepBranchLimit)
          .Append(", WithUnpublishedDelayedTopics=")
          .Append(WithUnpublishedDelayedTopics)
          .Append(", WithSizes=")
          .Append(WithSizes)
          .ToString();
    }
  }
}
