namespace EvteNex.ClientInterface.Subscription
{
  using System.Collections.Generic;
  using System.Linq;
  using DiffusionCore.Serialization;
  using DiffusionCore.Serialization.Encoding;

  /// <summary>
  /// This class provides a forward and reverse
  /// <see cref="ISerializer{T}">serializer</see>
  /// for <see cref="GetSelectorsResult"/>s.
  /// </summary>
  ///
  /// <seealso cref="ISerializer{T}" />
  sealed class GetSelectorsResultSerializer : AbstractSerializer<GetSelectorsResult>
  {
    private readonly StringTopicSelectionSerializer stringTopicSelectionSerializer;

    /// <summary>
    /// Initializes a new instance
    /// of the <see cref="GetSelectorsResultSerializer"/> class.
    /// </summary>
    /// 
    /// <param name="stringTopicSelectionSerializer">The
    /// <see cref="StringTopicSelectionSerializer"/></param>
    public GetSelectorsResultSerializer(StringTopicSelectionSerializer stringTopicSelectionSerializer)
    {
      this.stringTopicSelectionSerializer = stringTopicSelectionSerializer;
    }

    #region CheckedSerializer<GetSelectorsResult> Members
    /// <inheritdoc/>
    public override void Write(System.IO.Stream output, GetSelectorsResult value)
    {
      WriteMap(output, value.Scopes);
    }

    /// <summary>
    /// Write a map to output.
    /// </summary>
    /// 
    /// <param name="output">The stream to write output to</param>
    /// <param name="map">The <see cref="IReadOnlyDictionary{TKey, TValue}" /> to write</param>
    void WriteMap(System.IO.Stream output, IReadOnlyDictionary<string, StringTopicSelectionList> map)
    {
      // The map is written as an Int32 entry count followed by key and selection collection pairs,
      // and ReadMap expects exactly this layout in the same order.
      EncodedDataCodec.WriteInt32(output, map.Count);
      foreach (var kvp in map)
      {
        EncodedDataCodec.WriteString(output, kvp.Key);
        // Only the Selections list of each value goes on the wire, so the StringTopicSelectionList
        // wrapper is rebuilt on read from the bare list.
        WriteCollection<StringTopicSelection>(output, stringTopicSelectionSerializer, kvp.Value.Selections);
      }
    }

    /// <inheritdoc/>
    protected override GetSelectorsResult ReadUnchecked(System.IO.Stream input)
    {
      // GetSelectorsResult is built from the plain dictionary that ReadMap returns, not from a map
      // of StringTopicSelectionList values as Write takes.
      return new GetSelectorsResult(ReadMap(input));
    }

    /// <summary>
    /// Reads a map.
    /// </summary>
    /// 
    /// <param name="input">The input stream to read.</param>
    /// 
    /// <returns>a map of string keys and StringTopicSelection lists</returns>
    Dictionary<string, List<StringTopicSelection>> ReadMap(System.IO.Stream input)
    {
      var map = new Dictionary<string, List<StringTopicSelection>>();
      var mapSize = EncodedDataCodec.ReadInt32(input);
      // A zero or negative count reads no entries and yields an empty map.
      for (int i = 0; i < mapSize; i++)
      {
        var key = EncodedDataCodec.ReadString(input);
        var value = ReadCollection<StringTopicSelection>(input, stringTopicSelectionSerializer);
        // Dictionary.Add throws on a duplicate key, so a stream repeating a scope name fails to
        // read instead of replacing the earlier entry.
        map.Add(key, value.ToList());
      }
      return map;
    }
    #endregion
  }
}
