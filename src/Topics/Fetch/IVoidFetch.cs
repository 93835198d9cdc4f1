namespace EvteNex.ClientInterface.Topics.Fetch
{
  /// <summary>
  /// The value type of a fetch request that fetches no values. It has no instance: a fetch
  /// result of this type holds no value.
  /// </summary>
  internal interface IVoidFetch
  {
  }
}
