namespace EvteNex.ClientInterface.Subscription
{
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
  /// <para>Represents a list of mappings from topic name to <see cref="StringTopicSelection"/>.</para>
  /// </summary>
  sealed class StringTopicSelectionList
  {
    /// <summary>
    /// The list of mappings.
    /// </summary>
    public List<StringTopicSelection> Selections { get; set; }

    /// <summary>
    /// Initializes a new <see cref="StringTopicSelectionList"/> instance.
    /// </summary>
    /// 
    /// <param name="value">list of <see cref="StringTopicSelection"/>s</param>
    public StringTopicSelectionList(List<StringTopicSelection> value)
    {
      Selections = value;
    }

    #region Object methods
    /// <inheritdoc/>
    public override int GetHashCode()
    {
      // The hash is taken from the list contents to match Equals, which compares element by
      // element rather than by list reference.
      return HashCode.GetValueHashCode(Selections);
    }

    /// <inheritdoc/>
    public override bool Equals(object obj)
    {
      if (obj == this)
      {
        return true;
      }
      var rhs = obj as StringTopicSelectionList;
      // SequenceEqual is order sensitive, so the same selections in a different order are not
      // equal.
      return rhs != null && Selections.SequenceEqual(rhs.Selections);
     }

    /// <inheritdoc/>
    public override string ToString()
    {
      return "StringTopicSelectionList [Selections=" + Selections + "]";
    }
    #endregion
  }
}
