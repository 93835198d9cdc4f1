namespace EvteNex.ClientInterface.Client.Types
{
    /// <summary>
    ///     The context of a topic update.
    /// </summary>
    public interface IUpdateContext
    {
        /// <summary>
        ///     Gets the type of the update.
        /// </summary>
        TopicUpdateType UpdateType { get; }
    }
}
