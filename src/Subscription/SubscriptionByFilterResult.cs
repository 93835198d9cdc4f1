namespace EvteNex.ClientInterface.Subscription
{
  using Client.Features.Control.Topics;

  /// <summary>
  /// <para>Represents the result of a subscription
  /// request made to the server by filter.</para>
  /// </summary>
  sealed class SubscriptionByFilterResult : ISubscriptionByFilterResult
  {
    /// <summary>
    /// <para>The number of topics selected by a selector.</para>
    /// </summary>
    public int NumberSelected { get; }
    
    /// <summary>
    /// <para>Initializes a new
    /// <see cref="SubscriptionByFilterResult"/> instance.</para>
    /// </summary>
    /// 
    /// <param name="numberSelected">the number selected</param>
    public SubscriptionByFilterResult(int numberSelected)
    {
      // The count is stored as given, with no range check, so zero or a negative value is kept as
      // is.
      NumberSelected = numberSelected;
    }

    #region Object methods
    /// <inheritdoc/>
    public override bool Equals(object obj)
    {
      if (this == obj)
      {
        return true;
      }
      var rhs = obj as SubscriptionByFilterResult;
      // Two results are equal exactly when their selected counts match, and GetHashCode uses the
      // same count.
      return rhs != null && NumberSelected == rhs.NumberSelected;
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
      return NumberSelected.GetHashCode();
    }

    /// <inheritdoc/>
    public override string ToString()
    {
      return $"{nameof(NumberSelected)}={NumberSelected}";
    }
    #endregion
  }
}
