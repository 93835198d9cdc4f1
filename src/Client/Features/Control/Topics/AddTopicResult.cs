namespace EvteNex.ClientInterface.Client.Features.Control.Topics
{
    /// <summary>
    /// The result of adding a topic. It is sent as one byte: its underlying value.
    /// </summary>
    public enum AddTopicResult : byte
    {
        /// <summary>
        /// The topic was created.
        /// </summary>
        Created = 0,

        /// <summary>
        /// A topic with the same specification already exists at the path; nothing was added.
        /// </summary>
        Exists = 1
    }
}
