namespace EvteNex.ClientInterface.Client.Types
{
    /// <summary>
    ///     Indicates what context the client should use to respond to a request message or
    ///     acknowledge a request to send to a topic stream.
    /// </summary>
    public interface IDeliveryContext
    {
        /// <summary>
        ///     Gets flag indicating if an acknowledgement is required by the sender for successful
        ///     send.
        /// </summary>
        bool IsAckRequired { get; }

        /// <summary>
        ///     Gets an unique ID identifying the sender's context.
        /// </summary>
        string AckId { get; }
    }
}
