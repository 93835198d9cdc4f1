namespace EvteNex.ClientInterface.Subscription
{
	using System;
  using Client.Topics;
  using Client.Features.Control.Topics;

  /// <summary>
  /// An implementation of a topic selection which selects whether
  /// a session should <em>unsubscribe</em> or <em>subscribe</em>
  /// to all topics selected by this topic selection.
  /// </summary>
  ///
  /// <seealso cref="ITopicSelection" />
  class TopicSelection : ITopicSelection
  {
    /// <summary>
    /// <para>The <see cref="TopicSelectionType"/>.</para>
    /// </summary>
    public TopicSelectionType Type { get; }

    /// <summary>
    /// The <see cref="ITopicSelector"/> to use.
    /// </summary>
    public ITopicSelector Selector { get; }

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="TopicSelection"/> class.
    /// </summary>
    /// 
    /// <param name="selector">the <see cref="ITopicSelector"/> to use</param>
    /// <param name="type">the <see cref="TopicSelectionType"/></param>
    public TopicSelection(ITopicSelector selector, TopicSelectionType type)
    {
      Selector = selector;
      Type = type;
    }

    #region ITopicSelection Members

    /// <inheritdoc/>
    public override int GetHashCode()
    {
      // Both Selector and Type feed the hash, so equal instances hash alike as Equals requires.
      return HashCode.Combine(Selector.GetHashCode(), Type.GetHashCode());
    }

    /// <inheritdoc/>
    public override bool Equals(object obj)
    {
      if (this == obj)
      {
        return true;
      }

      var rhs = obj as TopicSelection;
      // object.Equals lets two null selectors compare equal, though GetHashCode would throw on a
      // null Selector.
      return rhs != null && object.Equals(Selector, rhs.Selector) && object.Equals(Type, rhs.Type);
    }

    /// <inheritdoc/>
    public override string ToString()
    {
      return "TopicSelection [Selector=" + Selector + ", Type=" + Type + "]";
    }
    #endregion
  }
}
