namespace EvteNex.ClientInterface.Subscription
{
  using System.IO;
  using DiffusionCore.Serialization;
  using DiffusionCore.Serialization.Encoding;

  /// <summary>
  /// <para>This class provides a forward and reverse
  /// <see cref="ISerializer{T}">serializer</see> for
  /// <see cref="UnsubscribeAllByFilterRequest"/>s.</para>
  /// </summary>
  ///
  /// <seealso cref="ISerializer{T}" />
  sealed class UnsubscribeAllByFilterRequestSerializer : AbstractSerializer<UnsubscribeAllByFilterRequest>
  {
    /// <inheritdoc/>
    public override void Write(Stream output, UnsubscribeAllByFilterRequest value)
    {
      // Selector Expression
      EncodedDataCodec.WriteString(output, value.SelectorExpression);

      // Session Filter
      EncodedDataCodec.WriteString(output, value.SessionFilter);
    }


    /// <inheritdoc/>
    protected override UnsubscribeAllByFilterRequest ReadUnchecked(Stream input)
    {
      // The selector expression is read before the session filter, matching the order Write uses,
      // and swapping either side silently exchanges the two fields.
      var selectorExpression = EncodedDataCodec.ReadString(input);
      var sessionFilter = EncodedDataCodec.ReadString(input);

      // The constructor throws if the codec yields null for either string.
      return new UnsubscribeAllByFilterRequest(selectorExpression, sessionFilter);
    }
  }
}
