namespace EvteNex.ClientInterface.Subscription
{
  using System;

  /// <summary>
  /// <para>Represents a request to unsubscribe all Client Sessions
  /// matching a session filter from a selection of topics.</para>
  /// </summary>
  sealed class UnsubscribeAllByFilterRequest
  {
    /// <summary>
    /// <para>The topic selector expression.</para>
    /// </summary>
    public string SelectorExpression { get; }

    /// <summary>
    /// <para>The session filter.</para>
    /// </summary>
    public string SessionFilter { get; }

    /// <summary>
    /// <para>Initializes a new instance of the
    /// <see cref="UnsubscribeAllByFilterRequest"/> class.</para>
    /// </summary>
    /// 
    /// <param name="selectorExpression">the topic selector expression</param>
    /// <param name="sessionFilter">the session filter</param>
    public UnsubscribeAllByFilterRequest(string selectorExpression, string sessionFilter)
    {
      // Null is rejected for both values because GetHashCode and Equals dereference them without
      // checks.
      SelectorExpression =
        selectorExpression ?? throw new ArgumentNullException(nameof(selectorExpression));

      SessionFilter =
        sessionFilter ?? throw new ArgumentNullException(nameof(sessionFilter));
    }

    #region Object methods
    /// <inheritdoc/>
    public override int GetHashCode()
    {
      // Both strings feed the hash so that requests equal under Equals produce the same hash.
      return HashCode.Combine(
        SelectorExpression.GetHashCode(),
        SessionFilter.GetHashCode());
    }

    /// <inheritdoc/>
    public override bool Equals(object obj)
    {
      if (obj == this)
      {
        return true;
      }
      var rhs = obj as UnsubscribeAllByFilterRequest;
      // Both comparisons are ordinal and case sensitive, so filters differing only in case are
      // distinct requests.
      return rhs != null && SelectorExpression == rhs.SelectorExpression
        && SessionFilter.Equals(rhs.SessionFilter);
    }

    /// <inheritdoc/>
    public override string ToString()
    {
      return string.Format("{0}[{1}, {2}]",
        GetType().Name,
        SelectorExpression,
        SessionFilter);
    }
    #endregion
  }
}
